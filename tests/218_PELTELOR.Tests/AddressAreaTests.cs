using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Redundancy;
using Xunit;

namespace Redundancy.Editor.Tests
{
    /// <summary>Register areas > Addresses of the editor: its list's context menu and a double click on a row.</summary>
    public class AddressAreaTests
    {
        [Fact]
        public void AddressesTab_RegistersEditsAndDeletesARange_NotTheDeviceDescriptionsOne()
        {
            using (var host = new Host(bControllers: false))
            using (var editor = new RedundancyEditor())
            {
                host.Redundancy.RegisterRedundantArea("%MB100", 4);
                host.Redundancy.RedundantAreas[0].FromDevDesc = true;
                editor.SetObject(host.Project, host.RedundancyObject);
                editor.Reload();
                TreeTableView list = All(editor).Single(c => c.GetType().Name == "RegisteredAddressesTab").Controls.OfType<TreeTableView>().Single();
                ToolStripItem[] menu = list.ContextMenuStrip.Items.Cast<ToolStripItem>().ToArray();
                Func<IEnumerable<string>> areas = () => host.Redundancy.RedundantAreas.Select(a => a.Start + " " + a.Size + " " + a.FromDevDesc);

                Assert.Equal("Register address range", Dialog(menu[0].PerformClick, "%MW10", "8"));
                Assert.Equal(new[] { "%MB100 4 True", "%MW10 8 False" }, areas());

                list.Nodes[1].Selected = true;
                Assert.Equal("Edit address range", Dialog(() => DoubleClick(list), "%MD20", "16"));
                Assert.Equal(new[] { "%MB100 4 True", "%MD20 16 False" }, areas());

                list.Nodes[0].Selected = true;
                Assert.Null(Dialog(() => DoubleClick(list), "%MW0", "2"));
                Assert.Null(Dialog(menu[1].PerformClick, "%MW0", "2"));
                menu[2].PerformClick();
                Assert.Empty(Host.Messages.All);
                Assert.Equal(new[] { "%MB100 4 True", "%MD20 16 False" }, areas());

                list.Nodes[1].Selected = true;
                menu[2].PerformClick();
                Assert.Equal(new[] { "Prompt: Do you want to delete the selected area?" }, Host.Messages.All);
                Assert.Equal(new[] { "%MB100 4 True" }, areas());
            }
        }

        static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>A double click on the selected row of the tree table's list (its activation).</summary>
        static void DoubleClick(TreeTableView list) =>
            typeof(ListView).GetMethod("OnItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list.Controls[0], new object[] { EventArgs.Empty });

        /// <summary>Runs the action; an address dialog it shows is given the start and size and closed with Ok. The dialog's title (null: none).</summary>
        static string Dialog(Action action, string stStart, string stSize)
        {
            string stTitle = null;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form dialog = Application.OpenForms.OfType<RegisterAddressesDialog>().FirstOrDefault(f => f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    stTitle = dialog.Text;
                    dialog.Controls.Find("_addressStartTextBox", false)[0].Text = stStart;
                    dialog.Controls.Find("_sizeTextBox", false)[0].Text = stSize;
                    dialog.AcceptButton.PerformClick();
                };
                timer.Start();
                action();
            }
            return stTitle;
        }
    }
}
