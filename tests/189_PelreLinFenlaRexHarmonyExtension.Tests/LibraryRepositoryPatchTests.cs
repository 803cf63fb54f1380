using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.LibraryRepositoryPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/ with a system library repository in a folder of this run: once all system
    /// instances are there, the hub (019) has handed the event to the part's patcher, which patched 146's repository.
    /// </summary>
    public class LibraryRepositoryPatchTests
    {
        static readonly Guid MANAGED_LIBRARY_MANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        static readonly Guid PROJECT_INFO_OBJECT = new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
        static readonly Guid PROJECT_INFO_OBJECT_GUID = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        static readonly Guid VERSION = new Guid("{78562ae7-5a2e-4542-9033-c5c093009235}");

        [Fact]
        public void ReadingALibraryToInstallSuppressesTheUpgradeDialog_AndUninstallSkipsTheSearchWithoutProject()
        {
            string stRoot = Path.Combine(Path.GetTempPath(), "LibRepoPatch." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stRoot);
            string stSettings = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            Directory.CreateDirectory(stSettings);
            File.WriteAllText(Path.Combine(stSettings, "RepositoryLocations.ini"), "[Default]\nManaged Libraries=" + Path.Combine(stRoot, "Managed Libraries") + "\n");
            ComponentManager.Singleton.CreateSystemInstances(null);

            // A library file: a project with its title, version and company.
            string stPath = Path.Combine(stRoot, "Motion2.1.0.0.library");
            IProject library = SystemInstances.Engine.Projects.CreateProject(stPath, false);
            var info = ComponentManager.Singleton.CreateInstance<IProjectInfoObject>(PROJECT_INFO_OBJECT);
            info.PutValue("Title", "Motion");
            info.PutValue("Company", "Acme");
            var version = ComponentManager.Singleton.CreateInstance<IVersion>(VERSION);
            version.FromString("2.1.0.0");
            info.PutValue("Version", version);
            SystemInstances.ObjectMgr.AddObject(library.Handle, Guid.Empty, PROJECT_INFO_OBJECT_GUID, info, "Project Information", -1);
            library.Save();
            library.Close();

            var controller = ComponentManager.Singleton.GetSystemInstance<IProjectTreeActionController>();
            // The first load is the library file read for its title, version and company.
            bool? bSuppressedWhileRead = null;
            PELTELOR.ElreVia.Core.Objects.ProjectLoadingEventHandler loading = (sender, e) => bSuppressedWhileRead = bSuppressedWhileRead ?? controller.SuppressUpgradeDialog;
            SystemInstances.ObjectMgr.ProjectLoading += loading;
            var libraries = (ManagedLibraryManager)ComponentManager.Singleton.CreateInstance(MANAGED_LIBRARY_MANAGER);
            IManagedLibraryRepository system = libraries.GetAllRepositories().Single(r => r.Name == "System");
            IManagedLibrary installed;
            try
            {
                installed = libraries.InstallLibrary(system, stPath, false);
            }
            finally
            {
                SystemInstances.ObjectMgr.ProjectLoading -= loading;
            }

            Assert.Equal("Motion, 2.1.0.0 (Acme)", installed.DisplayName);
            Assert.True(bSuppressedWhileRead);
            Assert.False(controller.SuppressUpgradeDialog);
            Assert.Contains("T", Harmony.GetPatchInfo(AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.LibManObject.MetaObjectSearchingService"), "GetAllLibManObjects")).Prefixes.Select(p => p.owner));
            libraries.UninstallLibrary(system, installed);
            Assert.Null(libraries.GetLibrary(system, "Motion, 2.1.0.0 (Acme)"));
        }
    }
}
