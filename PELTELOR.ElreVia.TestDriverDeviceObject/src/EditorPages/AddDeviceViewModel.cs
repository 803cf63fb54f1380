// Missing code of part 261 (not shipped with it), written for this build: the AddDevice page's model: the step's settings,
// the mode as three choices, and the device type the info control shows.
using System.ComponentModel;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class AddDeviceViewModel : AddDeviceModel, IDeviceTypeModel, IDataErrorInfo
    {
        public event DeviceTypeChangedEvent TypeChanged;

        public bool AddSelected
        {
            get => Mode == AddMode.Add;
            set { if (value) Mode = AddMode.Add; }
        }

        public bool InsertSelected
        {
            get => Mode == AddMode.Insert;
            set { if (value) Mode = AddMode.Insert; }
        }

        public bool PlugSelected
        {
            get => Mode == AddMode.Plug;
            set { if (value) Mode = AddMode.Plug; }
        }

        public override AddMode Mode
        {
            get => base.Mode;
            set
            {
                base.Mode = value;
                NotifyPropertyChanged(nameof(AddSelected));
                NotifyPropertyChanged(nameof(InsertSelected));
                NotifyPropertyChanged(nameof(PlugSelected));
            }
        }

        /// <summary>A version is entered only while the newest one is not asked for.</summary>
        public bool VersionEnabled => !NewestVersion;

        public override bool NewestVersion
        {
            get => base.NewestVersion;
            set { base.NewestVersion = value; NotifyPropertyChanged(nameof(VersionEnabled)); FireTypeChanged(); }
        }

        public override string DeviceID { get => base.DeviceID; set { base.DeviceID = value; FireTypeChanged(); } }

        public override string DeviceTypeText { get => base.DeviceTypeText; set { base.DeviceTypeText = value; FireTypeChanged(); } }

        public override string ModuleID { get => base.ModuleID; set { base.ModuleID = value; FireTypeChanged(); } }

        public override string DeviceVersion { get => base.DeviceVersion; set { base.DeviceVersion = value; FireTypeChanged(); } }

        /// <summary>The device type as a number (0 while the text is none).</summary>
        public int DeviceType => ConvertIEC.TryParseNumeric(DeviceTypeText, out int nType) ? nType : 0;

        /// <summary>Tells the page's bindings that every setting may have changed (after loading).</summary>
        public void Init()
        {
            foreach (string stProperty in new[] { nameof(DeviceName), nameof(Parent), nameof(InsertPos), nameof(PlugPosText), nameof(DeviceID),
                nameof(DeviceTypeText), nameof(ModuleID), nameof(DeviceVersion), nameof(NewestVersion), nameof(VersionEnabled),
                nameof(AddSelected), nameof(InsertSelected), nameof(PlugSelected) })
            {
                NotifyPropertyChanged(stProperty);
            }
        }

        void FireTypeChanged()
        {
            TypeChanged?.Invoke();
        }

        public string Error => string.Empty;

        public string this[string columnName]
        {
            get
            {
                if (columnName == nameof(DeviceTypeText) && !string.IsNullOrEmpty(DeviceTypeText))
                {
                    Validator.CheckNumber<int>(DeviceTypeText, out string stError);
                    return stError;
                }
                return string.Empty;
            }
        }
    }
}
