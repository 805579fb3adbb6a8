using System.Diagnostics.CodeAnalysis;

namespace MiroRel.UI.TaskPane
{
    partial class ProjectProperties
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [ExcludeFromCodeCoverage]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectProperties));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tlMainContainer = new System.Windows.Forms.TableLayoutPanel();
            this.pnSearchProps = new System.Windows.Forms.Panel();
            this.tbFilterProps = new System.Windows.Forms.TextBox();
            this.pbSearchIconProps = new System.Windows.Forms.PictureBox();
            this.panelProjectP = new MiroRel.UI.Controls.PanelNoScrollOnFocus();
            this.tlPropsContainer = new System.Windows.Forms.TableLayoutPanel();
            this.lblProjectProperties = new System.Windows.Forms.Label();
            this.pnlProjectProperties = new System.Windows.Forms.Panel();
            this.dgProjectProperties = new System.Windows.Forms.DataGridView();
            this.tlMainContainer.SuspendLayout();
            this.pnSearchProps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchIconProps)).BeginInit();
            this.panelProjectP.SuspendLayout();
            this.tlPropsContainer.SuspendLayout();
            this.pnlProjectProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgProjectProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // tlMainContainer
            // 
            this.tlMainContainer.ColumnCount = 1;
            this.tlMainContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlMainContainer.Controls.Add(this.pnSearchProps, 0, 0);
            this.tlMainContainer.Controls.Add(this.panelProjectP, 0, 1);
            this.tlMainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlMainContainer.Location = new System.Drawing.Point(0, 0);
            this.tlMainContainer.Margin = new System.Windows.Forms.Padding(0);
            this.tlMainContainer.Name = "tlMainContainer";
            this.tlMainContainer.RowCount = 2;
            this.tlMainContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tlMainContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlMainContainer.Size = new System.Drawing.Size(220, 243);
            this.tlMainContainer.TabIndex = 0;
            // 
            // pnSearchProps
            // 
            this.pnSearchProps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnSearchProps.BackColor = System.Drawing.Color.White;
            this.pnSearchProps.Controls.Add(this.tbFilterProps);
            this.pnSearchProps.Controls.Add(this.pbSearchIconProps);
            this.pnSearchProps.Location = new System.Drawing.Point(92, 0);
            this.pnSearchProps.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.pnSearchProps.MinimumSize = new System.Drawing.Size(128, 24);
            this.pnSearchProps.Name = "pnSearchProps";
            this.pnSearchProps.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.pnSearchProps.Size = new System.Drawing.Size(128, 24);
            this.pnSearchProps.TabIndex = 15;
            // 
            // tbFilterProps
            // 
            this.tbFilterProps.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFilterProps.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbFilterProps.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbFilterProps.ForeColor = System.Drawing.Color.Silver;
            this.tbFilterProps.Location = new System.Drawing.Point(25, 4);
            this.tbFilterProps.Margin = new System.Windows.Forms.Padding(2);
            this.tbFilterProps.Name = "tbFilterProps";
            this.tbFilterProps.Size = new System.Drawing.Size(101, 14);
            this.tbFilterProps.TabIndex = 15;
            // 
            // pbSearchIconProps
            // 
            this.pbSearchIconProps.Image = ((System.Drawing.Image)(resources.GetObject("pbSearchIconProps.Image")));
            this.pbSearchIconProps.Location = new System.Drawing.Point(0, 1);
            this.pbSearchIconProps.Name = "pbSearchIconProps";
            this.pbSearchIconProps.Padding = new System.Windows.Forms.Padding(3);
            this.pbSearchIconProps.Size = new System.Drawing.Size(20, 20);
            this.pbSearchIconProps.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSearchIconProps.TabIndex = 14;
            this.pbSearchIconProps.TabStop = false;
            // 
            // panelProjectP
            // 
            this.panelProjectP.AutoScroll = true;
            this.panelProjectP.Controls.Add(this.tlPropsContainer);
            this.panelProjectP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelProjectP.Location = new System.Drawing.Point(0, 31);
            this.panelProjectP.Margin = new System.Windows.Forms.Padding(0);
            this.panelProjectP.Name = "panelProjectP";
            this.panelProjectP.Size = new System.Drawing.Size(220, 212);
            this.panelProjectP.TabIndex = 14;
            // 
            // tlPropsContainer
            // 
            this.tlPropsContainer.AutoScroll = true;
            this.tlPropsContainer.AutoSize = true;
            this.tlPropsContainer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlPropsContainer.ColumnCount = 1;
            this.tlPropsContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlPropsContainer.Controls.Add(this.lblProjectProperties, 0, 0);
            this.tlPropsContainer.Controls.Add(this.pnlProjectProperties, 0, 1);
            this.tlPropsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlPropsContainer.Location = new System.Drawing.Point(0, 0);
            this.tlPropsContainer.Margin = new System.Windows.Forms.Padding(0);
            this.tlPropsContainer.Name = "tlPropsContainer";
            this.tlPropsContainer.RowCount = 2;
            this.tlPropsContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tlPropsContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlPropsContainer.Size = new System.Drawing.Size(220, 212);
            this.tlPropsContainer.TabIndex = 13;
            // 
            // lblProjectProperties
            // 
            this.lblProjectProperties.AutoSize = true;
            this.lblProjectProperties.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.lblProjectProperties.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblProjectProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblProjectProperties.ForeColor = System.Drawing.Color.Black;
            this.lblProjectProperties.Location = new System.Drawing.Point(0, 3);
            this.lblProjectProperties.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.lblProjectProperties.Name = "lblProjectProperties";
            this.lblProjectProperties.Size = new System.Drawing.Size(220, 18);
            this.lblProjectProperties.TabIndex = 13;
            this.lblProjectProperties.Text = "Project Properties";
            this.lblProjectProperties.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlProjectProperties
            // 
            this.pnlProjectProperties.Controls.Add(this.dgProjectProperties);
            this.pnlProjectProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProjectProperties.Location = new System.Drawing.Point(0, 21);
            this.pnlProjectProperties.Margin = new System.Windows.Forms.Padding(0);
            this.pnlProjectProperties.Name = "pnlProjectProperties";
            this.pnlProjectProperties.Size = new System.Drawing.Size(220, 191);
            this.pnlProjectProperties.TabIndex = 17;
            // 
            // dgProjectProperties
            // 
            this.dgProjectProperties.AllowUserToAddRows = false;
            this.dgProjectProperties.AllowUserToDeleteRows = false;
            this.dgProjectProperties.AllowUserToResizeColumns = false;
            this.dgProjectProperties.AllowUserToResizeRows = false;
            this.dgProjectProperties.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgProjectProperties.BackgroundColor = System.Drawing.Color.White;
            this.dgProjectProperties.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgProjectProperties.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgProjectProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgProjectProperties.ColumnHeadersVisible = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgProjectProperties.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgProjectProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgProjectProperties.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this.dgProjectProperties.GridColor = System.Drawing.SystemColors.ScrollBar;
            this.dgProjectProperties.Location = new System.Drawing.Point(0, 0);
            this.dgProjectProperties.Margin = new System.Windows.Forms.Padding(0);
            this.dgProjectProperties.MultiSelect = false;
            this.dgProjectProperties.Name = "dgProjectProperties";
            this.dgProjectProperties.ReadOnly = true;
            this.dgProjectProperties.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgProjectProperties.RowHeadersVisible = false;
            this.dgProjectProperties.RowHeadersWidth = 51;
            this.dgProjectProperties.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            this.dgProjectProperties.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgProjectProperties.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgProjectProperties.Size = new System.Drawing.Size(220, 191);
            this.dgProjectProperties.StandardTab = true;
            this.dgProjectProperties.TabIndex = 0;
            this.dgProjectProperties.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgProjectProperties_CellDoubleClick);
            // 
            // ProjectProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tlMainContainer);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ProjectProperties";
            this.Size = new System.Drawing.Size(220, 243);
            this.tlMainContainer.ResumeLayout(false);
            this.pnSearchProps.ResumeLayout(false);
            this.pnSearchProps.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchIconProps)).EndInit();
            this.panelProjectP.ResumeLayout(false);
            this.panelProjectP.PerformLayout();
            this.tlPropsContainer.ResumeLayout(false);
            this.tlPropsContainer.PerformLayout();
            this.pnlProjectProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgProjectProperties)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tlMainContainer;
        private MiroRel.UI.Controls.PanelNoScrollOnFocus panelProjectP;
        private System.Windows.Forms.TableLayoutPanel tlPropsContainer;
        private System.Windows.Forms.Label lblProjectProperties;
        private System.Windows.Forms.Panel pnlProjectProperties;
        private System.Windows.Forms.DataGridView dgProjectProperties;
        private System.Windows.Forms.Panel pnSearchProps;
        private System.Windows.Forms.TextBox tbFilterProps;
        private System.Windows.Forms.PictureBox pbSearchIconProps;
    }
}
