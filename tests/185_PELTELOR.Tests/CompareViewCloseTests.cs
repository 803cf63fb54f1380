using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace ProjectCompare.Tests
{
    /// <summary>The compare view closed as a user closes it: through its tab in the main window.</summary>
    public class CompareViewCloseTests
    {
        static T Make<T>(Guid typeGuid = default(Guid)) => (T)ComponentManager.Singleton.CreateInstance(typeGuid != Guid.Empty ? typeGuid : ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)[0]);

        static Guid Add(int nProject, Guid parent, IObject obj, string stName) => Host.ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), obj, stName, -1);

        /// <summary>A POU added below the application, as Add Object adds it.</summary>
        static Guid AddPou(int nProject, Guid application, string stName)
        {
            var pou = Make<PELTELOR.ElreVia.POUObject.IPOUObject>();
            pou.Implementation = new PELTELOR.ElreVia.StandIn.STImplementationObject();
            return Add(nProject, application, pou, stName);
        }

        /// <summary>
        /// File > Compare of the saved primary project with its file refuses Add Object below its application while the
        /// compare view is open; Close on the context menu of the view's tab closes the view, and Add Object adds again.
        /// </summary>
        [Fact]
        public void CompareView_ClosedOnItsTab_LetsAddObjectAddBelowTheApplicationAgain()
        {
            Host.Start();
            int nProject = Host.CreateProject(true);
            Guid device = Add(nProject, Guid.Empty, Make<IObjectFactory>(new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}")).Create("4096", "1000 0001", "1.0.0.0"), "Controller_1");
            Guid plcLogic = Add(nProject, device, Make<IObjectFactory>(new Guid("{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}")).Create(), "Plc Logic");
            Guid application = Add(nProject, plcLogic, Make<IObjectFactory>(new Guid("{6D3B0F52-9A1E-4C7B-8E24-1F5A9C3D7B40}")).Create(), "Application");
            string stFile = SystemInstances.Engine.Projects.GetProjectByHandle(nProject).Path;
            using (var file = File.Create(stFile))
                Host.ObjectMgr.SaveProject(nProject, file, Path.GetFileName(stFile));
            ((IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand("project", "compare")).ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False" });
            Assert.ThrowsAny<Exception>(() => AddPou(nProject, application, "Refused"));

            // As the user: a right click on the view's tab, then Close on its context menu.
            var page = (TabPage)((Control)Host.DiffViews().Single()).Parent;
            var tabs = (TabControl)page.Parent;
            Rectangle tab = tabs.GetTabRect(tabs.TabPages.IndexOf(page));
            Point onTab = new Point(tab.X + tab.Width / 2, tab.Y + tab.Height / 2);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tabs, new object[] { new MouseEventArgs(MouseButtons.Right, 1, onTab.X, onTab.Y, 0) });
            tabs.ContextMenuStrip.Show(tabs, onTab);
            tabs.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Close").PerformClick();
            Application.DoEvents();

            Assert.Empty(Host.DiffViews());
            Assert.DoesNotContain(page, tabs.TabPages.Cast<TabPage>());
            Guid added = AddPou(nProject, application, "POU");
            Assert.Equal(application, Host.ObjectMgr.GetObjectToRead(nProject, added).ParentObjectGuid);
        }
    }
}
