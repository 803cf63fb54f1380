using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.GVLObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch.Tests
{
    /// <summary>
    /// The online change patches as the program applies them: the host started from the test bin/, the patch hub hands the
    /// part's patcher the UI-ready event; a project keeps its persistent variables in the new mode (its list says so).
    /// </summary>
    public class DownloadTests
    {
        /// <summary>A persistent variable list of the project, in the new mode.</summary>
        class NewModePersistentList : IPersistentGVLObject4
        {
            public IMetaObject MetaObject { get; set; }
            public PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface => null;
            public bool IsNewMode() => true;
        }

        class Download : IDownloadInfo
        {
            public Guid CodeId { get; set; }
            public Guid DataId { get; set; }
        }

        static DownloadTests()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
        }

        [Fact]
        public void ADownloadInTheNewModeFirstSendsThePersistentInfoFileOfItsCode()
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".project"), true);
            try
            {
                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new NewModePersistentList(), "PersistentVars", -1);
                Guid appGuid = Guid.NewGuid();
                var application = new OnlineApplication(appGuid, Guid.NewGuid(), null);
                ((PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr).AttachApplication(application);
                var download = new Download { CodeId = Guid.NewGuid(), DataId = Guid.NewGuid() };

                application.Download(download);

                Assert.Equal(download.CodeId, application.PersistentInfoCodeId);
                Assert.Equal(download.DataId, application.PersistentInfoDataId);
            }
            finally
            {
                project.Close();
            }
        }
    }
}
