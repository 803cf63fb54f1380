using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;
using PELTELOR.ElreVia.RedundancyObject;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>218's visualization redundancy forms: the certificate dialogs, and the redundancy settings page (of an
        /// editor on a redundancy object of a new primary project) on its visualization tab, with all the tab's groups shown
        /// as after the user ticks visualization redundancy, TLS and the advanced options.</summary>
        static IEnumerable<Func<Control>> Forms218Visu()
        {
            yield return () => new CreateCertificatesDialog();
            yield return () => new ViewCertificates();
            yield return () =>
            {
                IProject project = SystemInstances.Engine.Projects.CreateProject("formlayout218visu_" + Guid.NewGuid().ToString("N") + ".project", true);
                var redundancy = ComponentManager.Singleton.CreateInstance<IRedundancyObject>(new Guid("{C3E8D5B1-7A24-4F0E-9B6C-2D41A8F7E359}"));
                redundancy.Settings = ComponentManager.Singleton.CreateInstance<IRedundancySettings>(new Guid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}"));
                Guid guid = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), redundancy, "Redundancy", -1);
                var editor = new RedundancyEditor();
                editor.SetObject(project.Handle, guid);
                // the page fills the editor in the main window (here 800x600); the tab fills its tab page
                var page = new RedundancySettingsPage(editor) { Size = new Size(800, 600) };
                Control tab = page.Controls.Find("VisuRedundSettingsTabGeneral", true).Single();
                foreach (string check in new[] { "_chkEnaVisuRedund", "_chkEnaTLS", "_chkAdvanced" })
                    ((CheckBox)tab.Controls.Find(check, true).Single()).Checked = true;
                // shown with the visualization tab selected
                ((TabControl)tab.Parent.Parent).SelectedTab = (TabPage)tab.Parent;
                // the page has read the object: the project goes, the forms after these find no primary project of this one
                project.Close();
                return page;
            };
        }
    }
}
