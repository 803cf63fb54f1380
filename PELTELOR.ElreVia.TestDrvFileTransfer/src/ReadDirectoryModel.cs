// Missing code of part 262 (not shipped), written for this build with only the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// Settings of the verb ReadDirectory: device, directory on the target, the check mode and the expected
    /// entries (stored one setting each, "Entry0", "Entry1", ..., as "&lt;type&gt;:&lt;name&gt;").
    /// </summary>
    public class ReadDirectoryModel : AbstractPropertyChangeModel
    {
        internal const string CFG_DEVICE = "DeviceName";
        internal const string CFG_PATH = "Path";
        internal const string CFG_MODE = "Mode";
        internal const string CFG_ENTRY_COUNT = "EntryCount";
        internal const string CFG_ENTRY = "Entry";

        private string _stDeviceName;
        private string _stPath;

        internal ReadDirectoryModel()
            : this(null)
        {
        }

        internal ReadDirectoryModel(ITestCaseInputArguments inputArgs)
            : base(inputArgs)
        {
        }

        public string DeviceName
        {
            get { return _stDeviceName; }
            set { _stDeviceName = value; NotifyPropertyChanged(nameof(DeviceName)); }
        }

        public string Path
        {
            get { return _stPath; }
            set { _stPath = value; NotifyPropertyChanged(nameof(Path)); }
        }

        public ReadDirectoryMode Mode { get; set; }

        public List<DirectoryEntry> Entries { get; } = new List<DirectoryEntry>();

        internal override void Load(TestCaseData data)
        {
            DeviceName = ReadStringSubstituded(data, CFG_DEVICE, string.Empty);
            Path = ReadStringSubstituded(data, CFG_PATH, string.Empty);
            ReadDirectoryMode mode;
            Mode = Enum.TryParse(data.ReadString(CFG_MODE, null), out mode) ? mode : ReadDirectoryMode.Invalid;
            Entries.Clear();
            int nCount = data.ReadInt(CFG_ENTRY_COUNT, 0);
            for (int i = 0; i < nCount; i++)
            {
                string stEntry = ReadStringSubstituded(data, CFG_ENTRY + i, string.Empty);
                int nColon = stEntry.IndexOf(':');
                DirEntryType type;
                if (nColon < 0 || !Enum.TryParse(stEntry.Substring(0, nColon), out type))
                    type = DirEntryType.Invalid;
                Entries.Add(new DirectoryEntry { Type = type, Name = stEntry.Substring(nColon + 1) });
            }
        }

        internal override void Save(TestCaseData data)
        {
            data.WriteString(CFG_DEVICE, DeviceName);
            data.WriteString(CFG_PATH, Path);
            data.WriteString(CFG_MODE, Mode.ToString());
            for (int i = Entries.Count; i < data.ReadInt(CFG_ENTRY_COUNT, 0); i++)
                data.WriteString(CFG_ENTRY + i, null);
            data.WriteInt(CFG_ENTRY_COUNT, Entries.Count);
            for (int i = 0; i < Entries.Count; i++)
                data.WriteString(CFG_ENTRY + i, Entries[i].Type + ":" + Entries[i].Name);
        }
    }
}
