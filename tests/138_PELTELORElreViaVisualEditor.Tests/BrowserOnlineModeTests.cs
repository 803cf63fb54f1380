using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.VisualEditor.Tests
{
    public class BrowserOnlineModeTests
    {
        static BrowserOnlineModeTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        // The online mode of a visualization's editor: its browser's runtime is Windows-only, so here its creation
        // fails plainly (after the application's web visualization files were gathered), and nothing else is set up.
        [Fact]
        public void CreatingTheOnlineModeFailsPlainlyWithoutTheBrowserRuntime()
        {
            int nProject = SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".project"), false).Handle;
            Guid app = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
            using (var editor = new CompoundVisualEditor(nProject, Guid.NewGuid()))
            {
                Exception ex = Record.Exception(() => new BrowserOnlineModeWebview2(editor, app));

                Assert.IsType<OverlayOnlineModeNotSupportedException>(ex);
                Assert.IsType<DllNotFoundException>(ex.InnerException);
                Assert.NotNull(ComponentManager.Singleton.GetSystemInstance<IWebvisuFileProvider>().GetInformation(app));
            }
        }
    }
}
