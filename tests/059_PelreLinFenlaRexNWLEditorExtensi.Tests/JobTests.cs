using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.ToolBoxItemLibraryLoadService;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.Comments;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NWLEditorExtensionTests
{
    /// <summary>The extension's classes as the program creates them (by their type guids), on declarations the tests make.</summary>
    public class JobTests
    {
        const string CommentServiceGuid = "{056BC2CC-B3E2-4399-8D65-E3C125631013}";

        const string LibraryLoadHelperGuid = "{D9510187-0B06-4202-AAE1-646D409F9A51}";
        const string ManagedLibraryManagerGuid = "{2846AD45-4AB1-4511-8FB7-FA0376C588D6}";
        const string ProjectInfoObjectGuid = "{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}";
        const string VersionGuid = "{78562ae7-5a2e-4542-9033-c5c093009235}";
        static readonly Guid ProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        static readonly string s_root = Path.Combine(Path.GetTempPath(), "NWLExtTests." + Guid.NewGuid().ToString("N"));

        /// <summary>The host from the test bin/, with its system library repository in a folder of this run.</summary>
        static JobTests()
        {
            Directory.CreateDirectory(Path.Combine(s_root, "Sources"));
            string stSettings = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            Directory.CreateDirectory(stSettings);
            File.WriteAllText(Path.Combine(stSettings, "RepositoryLocations.ini"),
                "[Default]\nManaged Libraries=" + Path.Combine(s_root, "Managed Libraries") + "\nLibrary Documentation=" + Path.Combine(s_root, "LibDoc") + "\n");
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        /// <summary>Makes a library file of the title and version and installs it into the system repository.</summary>
        static void InstallLibrary(string stTitle, string stVersion)
        {
            string stPath = Path.Combine(s_root, "Sources", stTitle + stVersion + ".library");
            IProject project = SystemInstances.Engine.Projects.CreateProject(stPath, false);
            var info = ComponentManager.Singleton.CreateInstance<IProjectInfoObject>(new Guid(ProjectInfoObjectGuid));
            info.PutValue("Title", stTitle);
            info.PutValue("Company", "Acme");
            var version = ComponentManager.Singleton.CreateInstance<IVersion>(new Guid(VersionGuid));
            version.FromString(stVersion);
            info.PutValue("Version", version);
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, ProjectInfoObject, info, "Project Information", -1);
            project.Save();
            project.Close();
            var libraries = (IManagedLibraryManager)ComponentManager.Singleton.CreateInstance(new Guid(ManagedLibraryManagerGuid));
            libraries.InstallLibrary(libraries.GetAllRepositories().Single(r => r.Name == "System"), stPath, false);
        }

        static IType ParseType(string stType)
        {
            ILanguageModelManager lm = SystemInstances.LanguageModelMgr;
            return (IType)lm.CreateParser(lm.CreateScanner(stType, false, false, false, false)).ParseTypeDeclaration();
        }

        [Fact]
        public void TheElementsOfAnArrayGetTheCommentsOfTheirGroups()
        {
            var service = (ICommentService)ComponentManager.Singleton.CreateInstance(new Guid(CommentServiceGuid));
            // Two elements share the first group's comment, the third has its own; the fourth gets none.
            var comment = (IIECArrayComment)service.CreateIECComment(ParseType("ARRAY[1..4] OF INT"), "Set points", "2(Axis set point),(Spindle set point)");
            comment.BuildChildComment(new IIdentifierInfo[0], null);

            Assert.Equal("Set points", comment.Content);
            Assert.Equal("Axis set point", comment.GetChildBy(1).Content);
            Assert.Equal("Spindle set point", comment.GetChildBy(2).Content);
            Assert.Equal(string.Empty, comment.GetChildBy(3).Content);
            Assert.Null(comment.GetChildBy(4));
        }
    
        /// <summary>A private static method of the library load helper (its public TryLoadLibrary names the WPF install dialog, which Mono cannot load).</summary>
        static object Helper(string stMethod, params object[] args)
        {
            Type type = ComponentManager.Singleton.CreateInstance(new Guid(LibraryLoadHelperGuid)).GetType();
            return type.GetMethod(stMethod, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, args);
        }

        [Fact]
        public void AToolboxItemLoadsTheNewestInstalledVersionOfItsLibraryIntoTheProject()
        {
            InstallLibrary("Motion", "1.0.0.0");
            InstallLibrary("Motion", "1.2.0.0");
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(s_root, Guid.NewGuid().ToString("N") + ".project"), true);

            var newest = (IManagedLibrary)Helper("TryGetNewestVersionLibrary", "motion");
            Assert.Equal("Motion, 1.2.0.0 (Acme)", newest.DisplayName);
            Assert.Null(Helper("TryGetNewestVersionLibrary", "Hydraulics"));
            Assert.Null(Helper("GetLibManItemByName", Guid.Empty, "Motion"));

            Helper("LoadLibrary", newest, project.Handle, Guid.Empty, "Motion");

            // The project's library manager now holds the library (a second item needing it finds it there).
            var item = (ILibManItem)Helper("GetLibManItemByName", Guid.Empty, "motion");
            Assert.Equal("Motion, 1.2.0.0 (Acme)", ((IManagedLibrary)Helper("GetManagedLibrary", item)).DisplayName);
            project.Close();
        }
    }
}
