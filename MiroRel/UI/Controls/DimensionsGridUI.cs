/*
 * Lays out a user control with a filterable data grid, a "Transpose selected item" checkbox and
 * context menus for sorting and custom entries. A one-column table gives the grid panel all
 * leftover height and the checkbox row a fixed 30 pixels, while the search box sits anchored
 * top-right above the grid. Grid double-clicks, sort item clicks and menu closing events are
 * routed to handlers of the class.
 */
using MiroRel.UI.TaskPane;
using System.ComponentModel;
using System.Windows.Forms;

namespace MiroRel.UI.Controls
{
    partial class DimensionsGrid
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel pnSearchDimensions;
        private TextBox tbDimensionsFilter;
        private PictureBox pbSearchIconDimensions;
        private DataGridView dgDimensions;
        private Panel panel2;
        private CheckBox chkTranspose;
        /// <summary>
        /// Its Sort item opens cmsSorting as a submenu, followed by a separator.
        /// </summary>
        private ContextMenuStrip cmsOptions;
        private ToolStripMenuItem sortToolStripMenuItem;
        private ContextMenuStrip cmsSorting;
        private ToolStripMenuItem ascendingToolStripMenuItem;
        private ToolStripMenuItem descendingToolStripMenuItem;
        private ToolStripMenuItem noSortingToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem customPropertiesToolStripMenuItem;
        /// <summary>
        /// Dropdown of customPropertiesToolStripMenuItem, holding only a separator at first.
        /// </summary>
        private ContextMenuStrip cmsCustom;
        private ToolStripSeparator toolStripSeparator1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container owns all three context menus, so disposing it releases them, and this
            // runs only on explicit disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DimensionsGrid));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnSearchDimensions = new System.Windows.Forms.Panel();
            this.tbDimensionsFilter = new System.Windows.Forms.TextBox();
            this.pbSearchIconDimensions = new System.Windows.Forms.PictureBox();
            this.dgDimensions = new System.Windows.Forms.DataGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkTranspose = new System.Windows.Forms.CheckBox();
            this.cmsOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsSorting = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ascendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.descendingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noSortingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.customPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsCustom = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnSearchDimensions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchIconDimensions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgDimensions)).BeginInit();
            this.panel2.SuspendLayout();
            this.cmsOptions.SuspendLayout();
            this.cmsSorting.SuspendLayout();
            this.cmsCustom.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(175, 223);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnSearchDimensions);
            this.panel1.Controls.Add(this.dgDimensions);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(175, 193);
            this.panel1.TabIndex = 1;
            // 
            // pnSearchDimensions
            // 
            this.pnSearchDimensions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnSearchDimensions.BackColor = System.Drawing.Color.White;
            this.pnSearchDimensions.Controls.Add(this.tbDimensionsFilter);
            this.pnSearchDimensions.Controls.Add(this.pbSearchIconDimensions);
            this.pnSearchDimensions.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnSearchDimensions.Location = new System.Drawing.Point(44, 3);
            this.pnSearchDimensions.Margin = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.pnSearchDimensions.Name = "pnSearchDimensions";
            this.pnSearchDimensions.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.pnSearchDimensions.Size = new System.Drawing.Size(128, 24);
            this.pnSearchDimensions.TabIndex = 3;
            // 
            // tbDimensionsFilter
            // 
            this.tbDimensionsFilter.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbDimensionsFilter.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbDimensionsFilter.ForeColor = System.Drawing.Color.Silver;
            this.tbDimensionsFilter.Location = new System.Drawing.Point(25, 4);
            this.tbDimensionsFilter.Name = "tbDimensionsFilter";
            this.tbDimensionsFilter.Size = new System.Drawing.Size(94, 16);
            this.tbDimensionsFilter.TabIndex = 15;
            // 
            // pbSearchIconDimensions
            // 
            this.pbSearchIconDimensions.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbSearchIconDimensions.Image = global::MiroRel.Properties.Resources.search;
            this.pbSearchIconDimensions.Location = new System.Drawing.Point(0, 2);
            this.pbSearchIconDimensions.Name = "pbSearchIconDimensions";
            this.pbSearchIconDimensions.Padding = new System.Windows.Forms.Padding(3);
            this.pbSearchIconDimensions.Size = new System.Drawing.Size(20, 20);
            this.pbSearchIconDimensions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbSearchIconDimensions.TabIndex = 14;
            this.pbSearchIconDimensions.TabStop = false;
            // 
            // dgDimensions
            // 
            this.dgDimensions.AllowUserToAddRows = false;
            this.dgDimensions.AllowUserToDeleteRows = false;
            this.dgDimensions.AllowUserToOrderColumns = true;
            this.dgDimensions.AllowUserToResizeRows = false;
            this.dgDimensions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgDimensions.BackgroundColor = System.Drawing.Color.White;
            this.dgDimensions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgDimensions.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgDimensions.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgDimensions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgDimensions.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgDimensions.GridColor = System.Drawing.SystemColors.ScrollBar;
            this.dgDimensions.Location = new System.Drawing.Point(3, 32);
            this.dgDimensions.Margin = new System.Windows.Forms.Padding(0);
            this.dgDimensions.Name = "dgDimensions";
            this.dgDimensions.RowHeadersWidth = 22;
            this.dgDimensions.Size = new System.Drawing.Size(169, 162);
            this.dgDimensions.TabIndex = 1;
            this.dgDimensions.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgDimensions_CellDoubleClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chkTranspose);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 196);
            this.panel2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(169, 27);
            this.panel2.TabIndex = 0;
            // 
            // chkTranspose
            // 
            this.chkTranspose.AutoEllipsis = true;
            this.chkTranspose.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.chkTranspose.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkTranspose.ForeColor = System.Drawing.Color.Black;
            this.chkTranspose.Location = new System.Drawing.Point(0, 3);
            this.chkTranspose.Name = "chkTranspose";
            this.chkTranspose.Size = new System.Drawing.Size(169, 24);
            this.chkTranspose.TabIndex = 0;
            this.chkTranspose.Text = "Transpose selected item";
            this.chkTranspose.UseVisualStyleBackColor = true;
            // 
            // cmsOptions
            // 
            this.cmsOptions.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.cmsOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortToolStripMenuItem,
            this.toolStripMenuItem1});
            this.cmsOptions.Name = "cmsOptions";
            this.cmsOptions.Size = new System.Drawing.Size(96, 32);
            this.cmsOptions.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.CmsOptions_Closing);
            // 
            // sortToolStripMenuItem
            // 
            this.sortToolStripMenuItem.DropDown = this.cmsSorting;
            this.sortToolStripMenuItem.Name = "sortToolStripMenuItem";
            this.sortToolStripMenuItem.Size = new System.Drawing.Size(95, 22);
            this.sortToolStripMenuItem.Text = "Sort";
            // 
            // cmsSorting
            // 
            this.cmsSorting.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.cmsSorting.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ascendingToolStripMenuItem,
            this.descendingToolStripMenuItem,
            this.noSortingToolStripMenuItem});
            this.cmsSorting.Name = "cmsSorting";
            this.cmsSorting.OwnerItem = this.sortToolStripMenuItem;
            this.cmsSorting.Size = new System.Drawing.Size(137, 70);
            this.cmsSorting.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.CmsSorting_Closing);
            // 
            // ascendingToolStripMenuItem
            // 
            this.ascendingToolStripMenuItem.Name = "ascendingToolStripMenuItem";
            this.ascendingToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.ascendingToolStripMenuItem.Text = "Ascending";
            this.ascendingToolStripMenuItem.Click += new System.EventHandler(this.AscendingToolStripMenuItem_Click);
            // 
            // descendingToolStripMenuItem
            // 
            this.descendingToolStripMenuItem.Name = "descendingToolStripMenuItem";
            this.descendingToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.descendingToolStripMenuItem.Text = "Descending";
            this.descendingToolStripMenuItem.Click += new System.EventHandler(this.DescendingToolStripMenuItem_Click);
            // 
            // noSortingToolStripMenuItem
            // 
            this.noSortingToolStripMenuItem.Name = "noSortingToolStripMenuItem";
            this.noSortingToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.noSortingToolStripMenuItem.Text = "No Sorting";
            this.noSortingToolStripMenuItem.Click += new System.EventHandler(this.NoSortingToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(92, 6);
            // 
            // customPropertiesToolStripMenuItem
            // 
            this.customPropertiesToolStripMenuItem.DropDown = this.cmsCustom;
            this.customPropertiesToolStripMenuItem.Name = "customPropertiesToolStripMenuItem";
            this.customPropertiesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.customPropertiesToolStripMenuItem.Text = "Custom";
            // 
            // cmsCustom
            // 
            this.cmsCustom.ImageScalingSize = new System.Drawing.Size(18, 18);
            this.cmsCustom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator1});
            this.cmsCustom.Name = "cmsCustom";
            this.cmsCustom.Size = new System.Drawing.Size(61, 10);
            this.cmsCustom.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.CmsCustom_Closing);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(57, 6);
            // 
            // DimensionsGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DimensionsGrid";
            this.Size = new System.Drawing.Size(175, 223);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnSearchDimensions.ResumeLayout(false);
            this.pnSearchDimensions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSearchIconDimensions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgDimensions)).EndInit();
            this.panel2.ResumeLayout(false);
            this.cmsOptions.ResumeLayout(false);
            this.cmsSorting.ResumeLayout(false);
            this.cmsCustom.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
