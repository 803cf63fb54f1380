using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using Xunit;

namespace CNCEditor.Tests
{
    /// <summary>The dialogs of the program commands and the CNC settings editor lay their controls out from their resources.</summary>
    public class LayoutTests
    {
        [Theory]
        [InlineData(typeof(MoveProgramDialog))]
        [InlineData(typeof(ScaleProgramDialog))]
        [InlineData(typeof(AnalyzeDynamicsDialog))]
        public void ProgramDialog_ShowsEveryControlWithItsTextInsideTheDialogAndOverNoOther(Type dialogType)
        {
            using (var dialog = (Form)Activator.CreateInstance(dialogType))
            {
                var problems = new List<string>();
                Check(dialog, problems);
                Assert.Empty(problems);
            }
        }

        [Fact]
        public void SettingsEditor_OpenedOnTheCNCSettings_ShowsEveryTabsControlsWithTheirTextsInsideTheTabAndOverNoOther()
        {
            using (var host = new Host())
            {
                Guid guid = host.AddWithFactory(Host.CNC_SETTINGS_FACTORY, Guid.Empty, "CNC_Settings");
                var stub = host.ObjectMgr.GetMetaObjectStub(host.Project, guid);
                IFrame frame = SystemInstances.Engine.Frame;
                Guid factory = frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);
                var editor = (CNCSettingsEditor)frame.OpenView(factory, null);
                editor.SetObject(host.Project, guid);
                editor.Reload();

                var tabs = (TabControl)editor.Controls.Find("CNCTabs", true).Single();
                var problems = new List<string>();
                // Shown in the main window, as the user sees it.
                frame.Form.Show();
                try
                {
                    foreach (TabPage page in tabs.TabPages)
                    {
                        tabs.SelectedTab = page;
                        Application.DoEvents();
                        if (string.IsNullOrEmpty(page.Text))
                            problems.Add(page.Name + " has no text");
                        Check(page, problems);
                    }
                }
                finally
                {
                    frame.Form.Hide();
                }
                Assert.Empty(problems);
            }
        }

        [Fact]
        public void ProgramEditor_ReopenedOnAProgram_GetsBackTheSplitItWasClosedWith()
        {
            using (var host = new Host())
            {
                Guid guid = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "CNC");
                var stub = host.ObjectMgr.GetMetaObjectStub(host.Project, guid);
                IFrame frame = SystemInstances.Engine.Frame;
                Guid factory = frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);
                frame.Form.Show();
                try
                {
                    IView view = Open(frame, factory, host, guid);
                    var splitter = (SplitContainer)((Control)view).Controls.Find("m_splitter", true).Single();
                    splitter.SplitterDistance = splitter.Height / 4;
                    frame.CloseView(view);

                    view = Open(frame, factory, host, guid);
                    splitter = (SplitContainer)((Control)view).Controls.Find("m_splitter", true).Single();
                    Assert.InRange(splitter.SplitterDistance, splitter.Height / 4 - 10, splitter.Height / 4 + 10);
                    frame.CloseView(view);
                }
                finally
                {
                    frame.Form.Hide();
                }
            }
        }

        /// <summary>Opens the object in its editor as the user does: a double click on its node in the window's navigator of the POUs view.</summary>
        static IView Open(IFrame frame, Guid factory, Host host, Guid guid)
        {
            Guid pous = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
            INavigatorControl navigator = frame.GetViews().OfType<INavigatorControl>().Single(n => n.StructuredViewGuid == pous);
            navigator.SelectedSVNodes = new[] { host.ObjectMgr.GetStructuredView(host.Project, pous).GetNode(guid) };
            ListView rows = ((Control)navigator).Controls.OfType<TreeTableView>().Single().Controls.OfType<ListView>().Single();
            typeof(ListView).GetMethod("OnItemActivate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(rows, new object[] { EventArgs.Empty });
            Application.DoEvents();
            return frame.ActiveView;
        }

        static void Check(Control parent, List<string> problems)
        {
            var controls = parent.Controls.Cast<Control>().ToList();
            foreach (Control c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is Label || c is ButtonBase || c is GroupBox) && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is GroupBox || c is Panel)
                    Check(c, problems);
            }
        }
    }
}
