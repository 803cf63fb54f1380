// Missing code of part 262 (not shipped), written for this build with only the members its callers use.
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// Settings of the verbs UploadDirectory and DownloadDirectory: device, directory on the target and on the host,
    /// an optional path filter, whether sub-directories are included and whether existing files are overwritten.
    /// </summary>
    internal class TransferDirectoryModel : AbstractPropertyChangeModel
    {
        /// <summary>The names the settings are stored under.</summary>
        internal static class SettingsKey
        {
            internal const string DeviceName = "DeviceName";
            internal const string DirectoryNameOnTarget = "DirectoryNameOnTarget";
            internal const string DirectoryNameOnHost = "DirectoryNameOnHost";
            internal const string FilePathsMustMatchRegex = "FilePathsMustMatchRegex";
            internal const string FilePathRegexPattern = "FilePathRegexPattern";
            internal const string Recursive = "Recursive";
            internal const string OverwriteExisting = "OverwriteExisting";
        }

        internal TransferDirectoryModel()
            : this(null)
        {
        }

        internal TransferDirectoryModel(ITestCaseInputArguments inputArgs)
            : base(inputArgs)
        {
        }

        public string DeviceName { get; set; }

        public string DirectoryNameOnTarget { get; set; }

        public string DirectoryNameOnHost { get; set; }

        public bool FilePathsMustMatchRegex { get; set; }

        public string FilePathRegexPattern { get; set; }

        public bool Recursive { get; set; }

        public bool OverwriteExisting { get; set; }

        internal override void Load(TestCaseData data)
        {
            DeviceName = ReadStringSubstituded(data, SettingsKey.DeviceName, string.Empty);
            DirectoryNameOnTarget = ReadStringSubstituded(data, SettingsKey.DirectoryNameOnTarget, string.Empty);
            DirectoryNameOnHost = ReadStringSubstituded(data, SettingsKey.DirectoryNameOnHost, string.Empty);
            FilePathsMustMatchRegex = data.ReadBool(SettingsKey.FilePathsMustMatchRegex, false);
            FilePathRegexPattern = ReadStringSubstituded(data, SettingsKey.FilePathRegexPattern, string.Empty);
            Recursive = data.ReadBool(SettingsKey.Recursive, false);
            OverwriteExisting = data.ReadBool(SettingsKey.OverwriteExisting, false);
        }

        internal override void Save(TestCaseData data)
        {
            data.WriteString(SettingsKey.DeviceName, DeviceName);
            data.WriteString(SettingsKey.DirectoryNameOnTarget, DirectoryNameOnTarget);
            data.WriteString(SettingsKey.DirectoryNameOnHost, DirectoryNameOnHost);
            data.WriteBool(SettingsKey.FilePathsMustMatchRegex, FilePathsMustMatchRegex);
            data.WriteString(SettingsKey.FilePathRegexPattern, FilePathRegexPattern);
            data.WriteBool(SettingsKey.Recursive, Recursive);
            data.WriteBool(SettingsKey.OverwriteExisting, OverwriteExisting);
        }
    }
}
