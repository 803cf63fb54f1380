// Missing code of part 262 (not shipped), written for this build with only the members its callers use.
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>Settings of the verbs Upload and Download: device, file on the host and on the target, time limit.</summary>
    internal class UpDownloadFileModel : AbstractPropertyChangeModel
    {
        internal const string CFG_DEVICE = "DeviceName";
        internal const string CFG_FILE_ON_HOST = "FileNameOnHost";
        internal const string CFG_FILE_ON_TARGET = "FileNameOnTarget";

        private string _stDevice;
        private string _stFileNameOnHost;
        private string _stFileNameOnTarget;
        private string _stMaxTransferTime;

        internal UpDownloadFileModel()
            : this(null)
        {
        }

        internal UpDownloadFileModel(ITestCaseInputArguments inputArgs)
            : base(inputArgs)
        {
        }

        public string Device
        {
            get { return _stDevice; }
            set { _stDevice = value; NotifyPropertyChanged(nameof(Device)); }
        }

        public string FileNameOnHost
        {
            get { return _stFileNameOnHost; }
            set { _stFileNameOnHost = value; NotifyPropertyChanged(nameof(FileNameOnHost)); }
        }

        public string FileNameOnTarget
        {
            get { return _stFileNameOnTarget; }
            set { _stFileNameOnTarget = value; NotifyPropertyChanged(nameof(FileNameOnTarget)); }
        }

        public string MaxTransferTime
        {
            get { return _stMaxTransferTime; }
            set { _stMaxTransferTime = value; NotifyPropertyChanged(nameof(MaxTransferTime)); }
        }

        internal override void Load(TestCaseData data)
        {
            Device = ReadStringSubstituded(data, CFG_DEVICE, string.Empty);
            FileNameOnHost = ReadStringSubstituded(data, CFG_FILE_ON_HOST, string.Empty);
            FileNameOnTarget = ReadStringSubstituded(data, CFG_FILE_ON_TARGET, string.Empty);
            MaxTransferTime = ReadStringSubstituded(data, Helper.CFG_MAX_TRANSFERTIME, string.Empty);
        }

        internal override void Save(TestCaseData data)
        {
            data.WriteString(CFG_DEVICE, Device);
            data.WriteString(CFG_FILE_ON_HOST, FileNameOnHost);
            data.WriteString(CFG_FILE_ON_TARGET, FileNameOnTarget);
            data.WriteString(Helper.CFG_MAX_TRANSFERTIME, MaxTransferTime);
        }
    }
}
