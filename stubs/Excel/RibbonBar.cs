// Stand-in for Excel's ribbon as shown in its window: a toolbar built from an add-in's customUI XML
// (tabs, groups, button, toggleButton, menu, dynamicMenu) whose labels, images, enabled, visible
// and pressed states and screentips come from the callbacks, read again when the add-in invalidates.
// Images show at the toolbar's size, large or normal.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ExcelStandIn
{
    /// <summary>
    /// Builds a flat toolbar from the add-in's customUI XML, with a bold label for each tab and a
    /// separator before each group. Each item's text, image, enabled, visible, screentip and
    /// pressed state come from the Ribbon callbacks, and are read again for all items or for one id
    /// when the add-in invalidates, on the window thread.
    /// </summary>
    internal sealed class RibbonBar : ToolStrip
    {
        private readonly Ribbon ribbon;

        public RibbonBar(Ribbon ribbon)
        {
            this.ribbon = ribbon;
            GripStyle = ToolStripGripStyle.Hidden;
            foreach (var tab in ribbon.CustomUI.Descendants().Where(e => e.Name.LocalName == "tab"))
            {
                Items.Add(new ToolStripLabel(ribbon.Label(tab)) { Font = new Font(Font, FontStyle.Bold) });
                foreach (var group in tab.Elements().Where(e => e.Name.LocalName == "group"))
                {
                    Items.Add(new ToolStripSeparator());
                    foreach (var control in group.Elements())
                    {
                        var item = Item(control, false);
                        if (item != null) Items.Add(item);
                    }
                }
            }
            ribbon.Invalidated += id =>
            {
                if (IsHandleCreated) BeginInvoke((Action)(() => Read(Items, id)));
            };
            Read(Items, null);
        }

        /// <summary>What was invalidated before the window showed is read when it shows.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Read(Items, null);
        }

        private ToolStripItem Item(XElement control, bool inMenu)
        {
            ToolStripItem item;
            switch (control.Name.LocalName)
            {
                case "button":
                case "toggleButton":
                    item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
                    var toggle = control.Name.LocalName == "toggleButton";
                    item.Click += (sender, e) =>
                    {
                        ribbon.Click(control);
                        if (toggle) Check((ToolStripItem)sender, !Checked((ToolStripItem)sender));
                    };
                    break;
                case "menu":
                    var menu = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
                    foreach (var child in control.Elements())
                    {
                        var childItem = Item(child, true);
                        if (childItem != null) menu.DropDownItems.Add(childItem);
                    }
                    item = menu;
                    break;
                case "dynamicMenu":
                    var dynamicMenu = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
                    dynamicMenu.DropDownItems.Add(new ToolStripMenuItem());
                    dynamicMenu.DropDownOpening += (sender, e) =>
                    {
                        dynamicMenu.DropDownItems.Clear();
                        var content = ribbon.Content(control);
                        foreach (var child in content?.Elements() ?? Enumerable.Empty<XElement>())
                        {
                            var childItem = Item(child, true);
                            if (childItem != null) dynamicMenu.DropDownItems.Add(childItem);
                        }
                        Read(dynamicMenu.DropDownItems, null);
                    };
                    item = dynamicMenu;
                    break;
                case "separator":
                case "menuSeparator":
                    return new ToolStripSeparator();
                default:
                    // Other elements, such as checkBox, gallery, splitButton, comboBox or editBox,
                    // are left out in this stub, though Excel's ribbon shows them.
                    return null;
            }
            item.Tag = control;
            item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            return item;
        }

        private static bool Checked(ToolStripItem item)
        {
            return (item as ToolStripButton)?.Checked ?? ((ToolStripMenuItem)item).Checked;
        }

        private static void Check(ToolStripItem item, bool pressed)
        {
            if (item is ToolStripButton button) button.Checked = pressed;
            else ((ToolStripMenuItem)item).Checked = pressed;
        }

        /// <summary>Reads the controls (all, or the one with this id) from the add-in again.</summary>
        private void Read(ToolStripItemCollection items, string id)
        {
            foreach (ToolStripItem item in items)
            {
                var control = item.Tag as XElement;
                if (control == null) continue;
                if (id == null || (string)control.Attribute("id") == id)
                {
                    item.Text = ribbon.Label(control);
                    item.Image = ribbon.Get(control, "image") as Image;
                    item.Enabled = ribbon.Enabled(control);
                    item.Visible = ribbon.Visible(control);
                    item.ToolTipText = ribbon.Get(control, "screentip") as string;
                    if (control.Name.LocalName == "toggleButton") Check(item, ribbon.Pressed(control));
                }
                if (item is ToolStripDropDownItem dropDown && control.Name.LocalName == "menu") Read(dropDown.DropDownItems, id);
            }
        }
    }
}
