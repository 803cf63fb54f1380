using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Ethercat;
using Xunit;

namespace EthercatTests
{
    /// <summary>The slave's settings page, the master's overview page and the object dialog lay their controls out from their resources.</summary>
    public class LayoutTests
    {
        [Fact]
        public void ThePagesAndTheObjectDialogShowEveryControlWithItsTextInsideItsParentAndOverNoOther()
        {
            using (var project = new EthercatProject())
            {
                TestDevice slave = project.AddSlave("TD2004", null, Host.WriteFile(Esi.DigitalSlave, "TD2004.xml"));
                var slaveEditor = (EthercatSlaveConnectorEditor)Host.Create<IConnectorEditorFactory>(JobTests.SlaveEditorFactory).Create(slave, slave.Connector, null);
                slaveEditor.ConnectorEditorFrame = new TestEditorFrame(slave);
                slaveEditor.ConnectorId = 1;
                slaveEditor.SlavePage.ShowPage();
                var masterEditor = (EthercatMasterConnectorEditor)Host.Create<IConnectorEditorFactory>(JobTests.MasterEditorFactory).Create(project.Master, project.MasterConnector, null);
                masterEditor.ConnectorEditorFrame = new TestEditorFrame(project.Master);
                masterEditor.ConnectorId = 1;
                masterEditor.Reload();

                var problems = new List<string>();
                foreach (Control page in new Control[] { slaveEditor.SlavePage, masterEditor.OverviewPage })
                {
                    using (var form = new Form { ClientSize = page.Size })
                    {
                        form.Controls.Add(page);
                        form.PerformLayout();
                        // Laid out in the form, checked without it (the form is never shown): Visible then tells the
                        // controls that the page hides (e.g. the expert settings), which take no room.
                        form.Controls.Remove(page);
                        Check(page, problems);
                    }
                }
                using (var dialog = new EthercatSDOSelect())
                {
                    dialog.LoadXMLFile(slaveEditor.XmlHelper, false);
                    dialog.PerformLayout();
                    Check(dialog, problems);
                }
                Assert.Empty(problems);
            }
        }

        static void Check(Control parent, List<string> problems)
        {
            // The error provider's icon windows are no controls of the page.
            var controls = parent.Controls.Cast<Control>().Where(c => c.GetType().IsPublic && c.Visible).ToList();
            // A scrolling panel may be longer than its window.
            bool scrolls = parent is ScrollableControl sc && sc.AutoScroll;
            foreach (Control c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || c.Left < 0 || c.Top < 0 || c.Right > parent.ClientSize.Width || (!scrolls && c.Bottom > parent.ClientSize.Height))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is ButtonBase || c is GroupBox || c is Label) && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is GroupBox || c is Panel || c is UserControl)
                    Check(c, problems);
            }
        }
    }
}
