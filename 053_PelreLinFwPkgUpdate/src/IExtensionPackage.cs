namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Provides the setup exectuable file path for package extension
    /// </summary>
    public interface IExtensionPackage
    {
        string Setup { get; }

        string PackagePath { get; }
        /// <summary>
        /// isSilent selects the arguments for an unattended install.
        /// </summary>
        string GetInstallArgs(bool isSilent);
    }
}
