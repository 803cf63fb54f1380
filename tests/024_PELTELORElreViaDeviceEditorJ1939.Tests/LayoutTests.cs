using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using Xunit;

namespace DeviceEditorJ1939.Tests
{
    /// <summary>The signal pages of the editor lay their controls out from their resources.</summary>
    [Collection("Program")]
    public class LayoutTests
    {
        [Fact]
        public void TheSignalPagesShowEveryControlWithItsTextInsideThePageAndOverNoOther()
        {
            int nProject = Host.NewProject(out Guid plc);
            Guid ecu = Host.AddEcu(nProject, plc, "Engine", false);
            IConnectorEditor editor = Host.OpenEditor(nProject, ecu, out _);

            var problems = new List<string>();
            foreach (IEditorPage page in editor.Pages)
            {
                using (var form = new Form { ClientSize = page.Control.Size })
                {
                    form.Controls.Add(page.Control);
                    form.PerformLayout();
                    form.Controls.Remove(page.Control);
                    Check(page.Control, problems);
                }
            }
            Assert.Empty(problems);
        }

        static void Check(Control parent, List<string> problems)
        {
            var controls = parent.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            foreach (Control c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if (c is ButtonBase && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is SplitContainer || c is Panel)
                    Check(c, problems);
            }
        }
    }
}
