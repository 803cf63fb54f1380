/*
 * Describes an extension package at a given path whose installer is Setup.exe, and supplies the
 * argument that runs it silently.
 */
namespace PelreLin.FwPkg.Update
{
    internal class ExtensionPackage : IExtensionPackage
    {
        const string SETUP_EXE = "Setup.exe";
        const string SILENT_COMMAND_ARGS = "-q";

        public string PackagePath { get; }

        /// <summary>
        /// Silent mode yields "-q"; otherwise the installer gets no arguments.
        /// </summary>
        public string GetInstallArgs(bool isSilent)
        {
            if (isSilent)
            {
                return SILENT_COMMAND_ARGS;
            }

            return string.Empty;
        }

        public string Setup { get; } = SETUP_EXE;

        internal ExtensionPackage(string packagePath)
        {
            this.PackagePath = packagePath;
        }
    }
}
