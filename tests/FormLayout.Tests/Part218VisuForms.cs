using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>218's visualization redundancy forms: the certificate dialogs, and the redundancy settings page (of an
        /// editor on a redundancy object of a new primary project, as 218's pages) on its visualization tab, with all the tab's groups shown
        /// as after the user ticks visualization redundancy, TLS and the advanced options.</summary>
        static IEnumerable<Func<Control>> Forms218Visu()
        {
            yield return () => new CreateCertificatesDialog();
            yield return () => new ViewCertificates();
            yield return () =>
            {
                RedundancyEditor editor = RedundancyEditorOnANewObject();
                // the page fills the editor in the main window (here 800x600); the tab fills its tab page
                var page = new RedundancySettingsPage(editor) { Size = new Size(800, 600) };
                Control tab = page.Controls.Find("VisuRedundSettingsTabGeneral", true).Single();
                foreach (string check in new[] { "_chkEnaVisuRedund", "_chkEnaTLS", "_chkAdvanced" })
                    ((CheckBox)tab.Controls.Find(check, true).Single()).Checked = true;
                // shown with the visualization tab selected
                ((TabControl)tab.Parent.Parent).SelectedTab = (TabPage)tab.Parent;
                return page;
            };
        }
    }
}
