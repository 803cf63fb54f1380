using System;
using System.IO;
using System.IO.Compression;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LibManObject.Tests
{
    /// <summary>
    /// Starts the host from the test bin/ (the program folder) once, with a settings file beside it that puts the
    /// system library repository and the library documentation into a folder of this run; makes library files.
    /// </summary>
    static class Host
    {
        internal static readonly Guid MANAGED_LIBRARY_MANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        static readonly Guid PROJECT_INFO_OBJECT = new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
        static readonly Guid PROJECT_INFO_OBJECT_GUID = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        static readonly Guid VERSION = new Guid("{78562ae7-5a2e-4542-9033-c5c093009235}");

        static readonly Lazy<string> s_root = new Lazy<string>(Start);

        /// <summary>The folder of this run (repositories, documentation, library sources).</summary>
        internal static string Root => s_root.Value;

        static string Start()
        {
            string stRoot = Path.Combine(Path.GetTempPath(), "LibManTests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(stRoot, "Sources"));
            string stSettings = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            Directory.CreateDirectory(stSettings);
            File.WriteAllText(Path.Combine(stSettings, "RepositoryLocations.ini"),
                "[Default]\nManaged Libraries=" + Path.Combine(stRoot, "Managed Libraries") + "\nLibrary Documentation=" + Path.Combine(stRoot, "LibDoc") + "\n");
            ComponentManager.Singleton.CreateSystemInstances(null);
            return stRoot;
        }

        /// <summary>The library manager as the host creates it (by its type guid).</summary>
        internal static ManagedLibraryManager Libraries
        {
            get
            {
                _ = Root;
                return (ManagedLibraryManager)ComponentManager.Singleton.CreateInstance(MANAGED_LIBRARY_MANAGER);
            }
        }

        /// <summary>The system repository (the folder of the settings file).</summary>
        internal static IManagedLibraryRepository System
        {
            get
            {
                foreach (IManagedLibraryRepository repository in Libraries.GetAllRepositories())
                    if (repository.Name == "System")
                        return repository;
                throw new InvalidOperationException("No system repository.");
            }
        }

        /// <summary>A new primary project.</summary>
        internal static IProject PrimaryProject()
        {
            _ = Root;
            return SystemInstances.Engine.Projects.CreateProject(Path.Combine(Root, Guid.NewGuid().ToString("N") + ".project"), true);
        }

        /// <summary>
        /// A library file: a project with its project information (title, version, company and the further values)
        /// and the auxiliary entries given, saved as Sources/&lt;title&gt;&lt;version&gt;&lt;extension&gt;.
        /// </summary>
        internal static string MakeLibrary(string stTitle, string stVersion, string stCompany, string stExtension = ".library", Action<IProjectInfoObject> values = null, Action<int> content = null)
        {
            string stPath = Path.Combine(Root, "Sources", stTitle + stVersion + stExtension);
            IProject project = SystemInstances.Engine.Projects.CreateProject(stPath, false);
            var info = ComponentManager.Singleton.CreateInstance<IProjectInfoObject>(PROJECT_INFO_OBJECT);
            if (stTitle.Length > 0)
                info.PutValue("Title", stTitle);
            info.PutValue("Company", stCompany);
            var version = ComponentManager.Singleton.CreateInstance<IVersion>(VERSION);
            version.FromString(stVersion);
            info.PutValue("Version", version);
            values?.Invoke(info);
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, PROJECT_INFO_OBJECT_GUID, info, "Project Information", -1);
            content?.Invoke(project.Handle);
            project.Save();
            project.Close();
            return stPath;
        }

        /// <summary>Installs the library file into the system repository.</summary>
        internal static IManagedLibrary Install(string stPath)
        {
            return Libraries.InstallLibrary(System, stPath, false);
        }

        /// <summary>A zip of the files (name, text).</summary>
        internal static MemoryStream Zip(params string[] namesAndTexts)
        {
            var stream = new MemoryStream();
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                {
                    using (var writer = new StreamWriter(archive.CreateEntry(namesAndTexts[i]).Open()))
                        writer.Write(namesAndTexts[i + 1]);
                }
            }
            stream.Position = 0;
            return stream;
        }
    }
}
