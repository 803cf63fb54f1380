/*
 * Unpacks an extension package archive into a random temp folder and then runs the setup program
 * inside it, allowing one installation at a time through a lazily created shared instance. Callers
 * must call Extract first and pass the folder it returns to Install. Install deletes that folder
 * afterwards whatever the outcome.
 */
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace PelreLin.FwPkg.Update
{
    public class ExtensionPackageInstaller
    {
        private const int ERROR_SUCCESS = 0;

        /// <summary>
        /// Lazy creates the single instance on the first access to Instance.
        /// </summary>
        private static Lazy<ExtensionPackageInstaller> _instace = new Lazy<ExtensionPackageInstaller>(() => new ExtensionPackageInstaller());
        public static ExtensionPackageInstaller Instance { get { return _instace.Value; } }

        /// <summary>
        /// True only while Install runs; both Extract and Install return early while it is set.
        /// </summary>
        public bool IsInstalling { get; private set; } = false;
        public void Extract(IExtensionPackage package,out string tempDir)
        {
            // Stays empty when extraction is skipped, so a later Install with this value fails its
            // Directory.Exists check and returns false.
            tempDir = string.Empty;
            if (IsInstalling)
            {
                return;
            }
            if (!File.Exists(package.PackagePath))
            {
                return;
            }

            string tmpDir;
            using (var zip = new Ionic.Zip.ZipFile(package.PackagePath))
            {
                tmpDir = GetTempRandomFolder();
                tempDir = tmpDir;
                // Extraction runs on a pool thread, but Wait blocks until it finishes. The folder
                // is therefore complete before the zip is disposed and before the method returns.
                Task.Run(() => zip.ExtractAll(tmpDir)).Wait();
            }
        }

        public bool Install(IExtensionPackage package, string tempDir,bool isSilent)
        {
            if (IsInstalling)
            {
                return false;
            }
            if (!Directory.Exists(tempDir))
            {
                return false;
            }

            // package.Setup is a path relative to the extracted folder.
            var setup = Path.Combine(tempDir, package.Setup);
            if(!File.Exists(setup))
            {
                return false;
            }
            int exitCode = -1;
            try
            {
                IsInstalling = true;
                string args = package.GetInstallArgs(isSilent);

                Process proc = new Process()
                {
                    StartInfo = new ProcessStartInfo()
                    {
                        FileName = setup,
                        Arguments = args
                    }
                };
                proc.Start();
                proc.WaitForExit();
                // Only exit code 0 (ERROR_SUCCESS) counts as success; any other code, for example
                // 1, makes Install return false.
                exitCode = proc.ExitCode;
            }
            catch
            {
                return false;
            }
            finally
            {
                try
                {
                    // Cleanup errors are ignored, so they cannot change the result or stop
                    // IsInstalling from being reset.
                    Directory.Delete(tempDir, true);
                }
                catch
                {
                }

                IsInstalling = false;
            }

            return exitCode == ERROR_SUCCESS;
        }


        private string GetTempRandomFolder()
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        }
    }
}
