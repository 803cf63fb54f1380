using System;
using System.IO;
using System.Linq;
using Ionic.Zip;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>
    /// The extension download (batch "ExtensionDownload"): an extension package is unpacked, its setup program installs it, and its
    /// files go to the controller's file system through 053's file download service. The controller is the tests' stand-in.
    /// </summary>
    public class ExtensionDownloadTests
    {
        class Extension : IExtensionPackage
        {
            internal Extension(string path) { PackagePath = path; }
            public string Setup => "Setup.exe";
            public string PackagePath { get; }
            public string GetInstallArgs(bool isSilent) => isSilent ? "-q" : string.Empty;
        }

        static string ExtensionZip()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("lib/motion.lib", new byte[] { 1, 1, 2, 3, 5, 8 });
                zip.AddEntry("lib/cam/profile.csv", System.Text.Encoding.ASCII.GetBytes("0;0\n90;10\n"));
                zip.AddEntry("readme.txt", System.Text.Encoding.ASCII.GetBytes("new"));
                zip.Save(path);
            }
            return path;
        }

        [Fact]
        public void UnpackedExtensionFilesGoToTheControllerKeepingAFileThatIsThere()
        {
            var extension = new Extension(ExtensionZip());
            ExtensionPackageInstaller.Instance.Extract(extension, out string unpacked);
            var controller = new Controller(command => "0");
            controller.Folders.Add("ext");
            controller.Files["ext/readme.txt"] = new byte[] { 0x6F, 0x6C, 0x64 };
            controller.Connect();

            var download = new FileDownloadServiceCreator(DeviceType.NONE).Create(null, null);
            Assert.True(download.DownloadDirectoriesRecursively(controller, unpacked, "ext", false));

            Assert.Equal(new byte[] { 1, 1, 2, 3, 5, 8 }, controller.Files["ext/lib/motion.lib"]);
            Assert.Equal("0;0\n90;10\n", System.Text.Encoding.ASCII.GetString(controller.Files["ext/lib/cam/profile.csv"]));
            Assert.Contains("ext/lib/cam", controller.Folders);
            Assert.Equal("old", System.Text.Encoding.ASCII.GetString(controller.Files["ext/readme.txt"]));
        }

        [Fact]
        public void ExtensionWithoutItsSetupProgramIsNotInstalled()
        {
            var extension = new Extension(ExtensionZip());
            ExtensionPackageInstaller.Instance.Extract(extension, out string unpacked);

            Assert.False(ExtensionPackageInstaller.Instance.Install(extension, unpacked, true));
            Assert.False(ExtensionPackageInstaller.Instance.IsInstalling);
        }
    }
}
