// Missing code of part 261 (not shipped with it), written for this build: the settings of the step AddDevice (stored under the
// keys of the device driver 247's AddDevice, so the two read each other's steps).
namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class AddDeviceModel : AbstractPropertyChangeModel
    {
        public const string DEVICE_NAME = "DeviceName";
        public const string PARENT = "DeviceParent";
        public const string MODE = "AddDeviceMode";
        public const string INSERT_POS = "InsertPos";
        public const string PLUG_POS = "PlugPos";
        public const string DEVICE_ID = "DeviceID";
        public const string DEVICE_TYPE = "DeviceType";
        public const string MODULE_ID = "ModuleID";
        public const string DEVICE_VERSION = "Version";
        public const string DEVICE_VERSION_NEWEST = "NewestVersion";

        /// <summary>The stored names of the modes.</summary>
        public const string MODE_ADD = "add";
        public const string MODE_INSERT = "insertAt";
        public const string MODE_PLUG = "plugPos";

        string _stDeviceName = string.Empty;
        string _stParent = string.Empty;
        AddMode _mode = AddMode.Add;
        string _stInsertPos = string.Empty;
        string _stPlugPosText = string.Empty;
        string _stDeviceId = string.Empty;
        string _stDeviceTypeText = string.Empty;
        string _stModuleId = string.Empty;
        string _stDeviceVersion = string.Empty;
        bool _bNewestVersion;

        public string DeviceName { get => _stDeviceName; set { _stDeviceName = value; NotifyPropertyChanged(nameof(DeviceName)); } }

        /// <summary>The dotted path of the device or connector the new device goes below; empty: the top of the project.</summary>
        public string Parent { get => _stParent; set { _stParent = value; NotifyPropertyChanged(nameof(Parent)); } }

        public virtual AddMode Mode { get => _mode; set { _mode = value; NotifyPropertyChanged(nameof(Mode)); } }

        /// <summary>The name of the child the new device is inserted before.</summary>
        public string InsertPos { get => _stInsertPos; set { _stInsertPos = value; NotifyPropertyChanged(nameof(InsertPos)); } }

        /// <summary>The position (a number, from 0) of the parent's slot the new device is plugged into.</summary>
        public string PlugPosText { get => _stPlugPosText; set { _stPlugPosText = value; NotifyPropertyChanged(nameof(PlugPosText)); } }

        public virtual string DeviceID { get => _stDeviceId; set { _stDeviceId = value; NotifyPropertyChanged(nameof(DeviceID)); } }

        public virtual string DeviceTypeText { get => _stDeviceTypeText; set { _stDeviceTypeText = value; NotifyPropertyChanged(nameof(DeviceTypeText)); } }

        public virtual string ModuleID { get => _stModuleId; set { _stModuleId = value; NotifyPropertyChanged(nameof(ModuleID)); } }

        public virtual string DeviceVersion { get => _stDeviceVersion; set { _stDeviceVersion = value; NotifyPropertyChanged(nameof(DeviceVersion)); } }

        public virtual bool NewestVersion { get => _bNewestVersion; set { _bNewestVersion = value; NotifyPropertyChanged(nameof(NewestVersion)); } }

        internal static string ModeName(AddMode mode)
        {
            switch (mode)
            {
                case AddMode.Insert: return MODE_INSERT;
                case AddMode.Plug: return MODE_PLUG;
                default: return MODE_ADD;
            }
        }

        /// <summary>The mode stored under that name; an unknown name is a configuration error.</summary>
        internal static AddMode ParseMode(string stMode)
        {
            switch (stMode)
            {
                case MODE_ADD: return AddMode.Add;
                case MODE_INSERT: return AddMode.Insert;
                case MODE_PLUG: return AddMode.Plug;
                default: throw new TestManager.Execution.TestActionConfigurationEntryException(Res.ErrorInvalidTestConfig, MODE);
            }
        }
    }
}
