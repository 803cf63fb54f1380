using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.PackageManagerPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/: once all system instances are there, the hub (019) has handed the event
    /// to the part's patcher, which patched the package engine's loading of a compressed package.
    /// </summary>
    public class PackageEnginePatchTests
    {
        [Fact]
        public void CompressedPackageIsExtractedBelowTheCommonTemporaryFiles()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var engine = ComponentManager.Singleton.GetSystemInstance<IPackageEngine9>();
            var package = new MemoryStream();
            using (var archive = new ZipArchive(package, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("package.manifest").Open()))
                writer.Write("<Package><General><Id>{4C1E7A2B-0D93-4F68-8B25-E9A37C14D6F0}</Id><Version>1.2.0.0</Version><Name>Motion add-on</Name></General></Package>");
            package.Position = 0;
            string stTemporaryFiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DIADesigner-AX", "Temporary Files");
            string[] before = Directory.Exists(stTemporaryFiles) ? Directory.GetDirectories(stTemporaryFiles) : new string[0];

            IPackage loaded = engine.LoadCompressedPackage(package);

            string[] extracted = Directory.GetDirectories(stTemporaryFiles).Except(before).ToArray();
            try
            {
                Assert.Equal("Motion add-on", loaded.Name);
                Assert.Equal(new Version(1, 2, 0, 0), loaded.Version);
                Assert.True(File.Exists(Path.Combine(Assert.Single(extracted), "package.manifest")));
            }
            finally
            {
                foreach (string stFolder in extracted)
                    Directory.Delete(stFolder, true);
            }
        }
    }
}
