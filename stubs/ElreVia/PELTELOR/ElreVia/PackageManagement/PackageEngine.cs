// Stand-in of the host (IDE core) type PackageEngine: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// The package engine of the stand-in host (a system instance). The installed packages are recorded one file each
    /// in the folder Packages beside the program: Packages/*.package, each &lt;Package Id="guid" Version="1.2.3.4"
    /// Name="..."/&gt;. The folder is read on each call.
    /// </summary>
    [TypeGuid("{8E2A4C61-3B7F-4D95-A1C8-5F0D6E2B9A47}")]
    [SystemInterface("PELTELOR.ElreVia.PackageManagement.IPackageEngine9")]
    public class PackageEngine : IPackageEngine9
    {
        /// <summary>An installed package; the stand-in's packages bring no libraries and no plug-ins.</summary>
        class InstalledPackage : IPackageInstallationInfo2
        {
            public Guid Id { get; set; }

            public System.Collections.Generic.IEnumerable<ILibraryInfo> LibraryInfos
            {
                get { return new ILibraryInfo[0]; }
            }

            public System.Collections.Generic.IEnumerable<IPluginInfo> PluginInfos
            {
                get { return new IPluginInfo[0]; }
            }

            public Version Version { get; set; }

            public string Name { get; set; }
        }

        /// <summary>The folder of the installed package records.</summary>
        public static string PackagesFolder
        {
            get { return Path.Combine(ComponentManager.Singleton.RootFolder, "Packages"); }
        }

        public IPackageInstallationInfo[] GetInstalledPackages()
        {
            if (!Directory.Exists(PackagesFolder))
                return new IPackageInstallationInfo[0];
            return Directory.GetFiles(PackagesFolder, "*.package").OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => XElement.Load(f))
                .Select(x => (IPackageInstallationInfo)new InstalledPackage
                {
                    Id = new Guid((string)x.Attribute("Id")),
                    Version = new Version((string)x.Attribute("Version")),
                    Name = (string)x.Attribute("Name") ?? string.Empty
                })
                .ToArray();
        }

        public bool IsPackageInstalled(Guid packageId, Version version)
        {
            return GetInstalledPackages().Any(p => p.Id == packageId && p.Version == version);
        }

        class Package : IPackage
        {
            public Guid Id { get; set; }

            public Version Version { get; set; }

            public string Name { get; set; }
        }

        /// <summary>
        /// A package file is a zip archive with the entry "package.manifest": &lt;Package&gt;&lt;General&gt;
        /// with the elements Id, Version and Name. The archive is extracted into a new folder below the temporary
        /// folder (the package's content is installed from there), then its manifest is read.
        /// </summary>
        public IPackage LoadCompressedPackage(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            string stTemp = Path.GetTempPath();
            string stFolder = Path.Combine(stTemp, Path.GetRandomFileName());
            ExtractPackage(stream, stFolder);
            return ReadManifest(Path.Combine(stFolder, "package.manifest"));
        }

        static void ExtractPackage(Stream stream, string stFolder)
        {
            Directory.CreateDirectory(stFolder);
            try
            {
                using (var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read, true))
                {
                    foreach (System.IO.Compression.ZipArchiveEntry entry in archive.Entries)
                    {
                        string stPath = Path.GetFullPath(Path.Combine(stFolder, entry.FullName));
                        if (!stPath.StartsWith(Path.GetFullPath(stFolder) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                            throw new InvalidDataException("The entry " + entry.FullName + " lies outside the package.");
                        if (entry.FullName.EndsWith("/", StringComparison.Ordinal))
                        {
                            Directory.CreateDirectory(stPath);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(stPath));
                        using (Stream source = entry.Open())
                        using (FileStream target = File.Create(stPath))
                            source.CopyTo(target);
                    }
                }
            }
            catch (InvalidDataException ex)
            {
                throw new InvalidOperationException("The file is no package: " + ex.Message, ex);
            }
        }

        static IPackage ReadManifest(string stManifest)
        {
            if (!File.Exists(stManifest))
                throw new InvalidOperationException("The package has no package.manifest.");
            XElement general;
            try
            {
                general = XElement.Load(stManifest).Element("General");
            }
            catch (System.Xml.XmlException ex)
            {
                throw new InvalidOperationException("The file is no package: " + ex.Message, ex);
            }
            Guid id;
            Version version;
            if (general == null || !Guid.TryParse((string)general.Element("Id"), out id) || !Version.TryParse((string)general.Element("Version"), out version))
                throw new InvalidOperationException("The file is no package: its manifest has no valid Id and Version.");
            return new Package { Id = id, Version = version, Name = (string)general.Element("Name") ?? string.Empty };
        }

        public IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUi, string stPackageFilePath)
        {
            if (package == null)
                throw new ArgumentNullException("package");
            return new PackageInstallationContext(package);
        }

        /// <summary>The stand-in asks for no elevated rights.</summary>
        public bool SupportsUAC()
        {
            return false;
        }

        public bool UACAwareInstall(IPackageInstallationContext context, string stPackageFilePath)
        {
            return Install(context);
        }

        /// <summary>
        /// Records the package as installed (a file in Packages) for the selected target profiles;
        /// with no target profile selected nothing is installed (false).
        /// </summary>
        public bool Install(IPackageInstallationContext context)
        {
            var installation = (PackageInstallationContext)context;
            if (installation.SelectedTargetProfiles.Count == 0)
            {
                installation.OnLogItemException(new InvalidOperationException("No target profile is selected."));
                return false;
            }
            installation.OnComponentProgress(0);
            Directory.CreateDirectory(PackagesFolder);
            new XElement("Package",
                new XAttribute("Id", installation.Package.Id.ToString("B")),
                new XAttribute("Version", installation.Package.Version),
                new XAttribute("Name", installation.Package.Name))
                .Save(Path.Combine(PackagesFolder, installation.Package.Id.ToString("N") + ".package"));
            foreach (string stProfile in installation.SelectedTargetProfiles)
                installation.OnLogItem(stProfile);
            installation.OnComponentProgress(1);
            return true;
        }

        /// <summary>The stand-in's packages ask for nothing after their installation.</summary>
        public void ExecutePostInstallActions(IPackageInstallationContext context)
        {
        }
    }
}
