/*
 * Holds the target identification of a device update test action: device name, type as text,
 * device id, version (or use of the newest version) and module id. It implements IDeviceTypeModel
 * by raising TypeChanged whenever a part of the identification changes. ApplyDeviceIdentification
 * copies a whole identification at once but raises that event only one time. The type text is
 * validated for a bound view, and the numeric type is parsed from the text on each read.
 */
using System;
using PELTELOR.ElreVia.TestManager.Execution;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class UpdateDeviceModel : AbstractPropertyChangeModel, IDeviceTypeModel, INotifyPropertyChanged, IDataErrorInfo
    {
        public const string DEVICE_NAME = "DeviceName";
        public const string DEVICE_TYPE = "DeviceType";
        public const string DEVICE_ID = "DeviceID";
        public const string MODULE_ID = "ModuleID";
        public const string DEVICE_VERSION = "Version";
        public const string DEVICE_VERSION_NEWEST = "NewestVersion";

        /// <summary>Name of the device to connect</summary>

        public string DeviceName
        {
            get { return _stDeviceName; }
            set
            {
                _stDeviceName = value;
                NotifyPropertyChanged(DEVICE_NAME);
            }
        }

        /// <summary>
        /// The number is parsed again from DeviceTypeText on every read. For example, the text "12"
        /// gives 12.
        /// </summary>
        public int DeviceType
        {
            get 
            {
                // Ignore opertion result; attribute will be checked.
                // Set to default value in case of error.
                ConvertIEC.TryParseNumeric(DeviceTypeText, out _nDeviceType);

                return _nDeviceType; 
            }
        }

        public string DeviceTypeText
        {
            get
            {
                return _nDeviceTypeText;
            }
            set
            {
                _nDeviceTypeText = value;
                NotifyPropertyChanged("DeviceTypeText");
                // Raised after PropertyChanged, so listeners reading the model on TypeChanged see
                // the new text.
                FireTypeChanged();
            }
        }

        public string DeviceID
        {
            get { return _stDeviceID; }
            set
            {
                _stDeviceID = value;
                NotifyPropertyChanged(DEVICE_ID);
                FireTypeChanged();
            }
        }

        public string DeviceVersion // do not Validate
        {
            get { return _stDeviceVersion; }
            set
            {
                _stDeviceVersion = value;
                NotifyPropertyChanged("DeviceVersion");
                FireTypeChanged();
            }
        }

        public bool NewestVersion
        {
            get { return _bNewestVersion; }
            set
            {
                _bNewestVersion = value;
                NotifyPropertyChanged(DEVICE_VERSION_NEWEST);
                // The version can be edited only while the newest version is not requested.
                // Setting true disables it, and setting false enables it again.
                IsVersionEnabled = !value;
            }
        }

        public bool IsVersionEnabled
        {
            get { return _bIsVersionEnabled; }
            private set
            {
                _bIsVersionEnabled = value;
                NotifyPropertyChanged("IsVersionEnabled");
            }
        }

        public string ModuleID
        {
            get { return _nModuleID; }
            set
            {
                _nModuleID = value;
                NotifyPropertyChanged(MODULE_ID);
                FireTypeChanged();
            }
        }

        public event DeviceTypeChangedEvent TypeChanged;

        /// <summary>
        /// Nothing is raised while ApplyDeviceIdentification is copying fields or when no handler
        /// is attached.
        /// </summary>
        void FireTypeChanged()
        {
            if (!_bSuspendTypeChangeEvents
                && TypeChanged != null)
            {
                TypeChanged();
            }
        }

        /// <summary>
        /// Events are suspended so that the four setters raise a single TypeChanged at the end
        /// instead of four. PropertyChanged is still raised for each field. The integer type is
        /// stored as its decimal text, and an identification without a module id clears ModuleID to
        /// empty text.
        /// </summary>
        internal void ApplyDeviceIdentification(IDeviceIdentification deviceID)
        {
            _bSuspendTypeChangeEvents = true;
            this.DeviceID = deviceID.Id;
            this.DeviceTypeText = deviceID.Type.ToString();
            this.DeviceVersion = deviceID.Version;
            if (deviceID is IModuleIdentification)
            {
                string stModule = (deviceID as IModuleIdentification).ModuleId;
                this.ModuleID = stModule;
            }
            else
            {
                this.ModuleID = string.Empty;
            }
            _bSuspendTypeChangeEvents = false;

            FireTypeChanged();
        }

        #region IDataErrorInfo Member

        public string Error
        {
            get { return _error; }
        }

        /// <summary>
        /// Only DeviceTypeText is checked. CheckNumber writes its message into _error, which Error
        /// then returns, so Error follows the last check of the type text.
        /// </summary>
        public string this[string columnName]
        {
            get 
            {
                if (columnName == "DeviceTypeText")
                {
                    Validator.CheckNumber<int>(DeviceTypeText, out _error);
                    return _error;
                }
                return string.Empty;                
            }
        }	
        #endregion


        private string _stDeviceName;
        private int _nDeviceType;
        private string _nDeviceTypeText;
        private string _stDeviceID;
        private string _stDeviceVersion;
        private bool _bNewestVersion;
        private bool _bIsVersionEnabled;
        private string _nModuleID;
        private string _error = string.Empty;
        private bool _bSuspendTypeChangeEvents;
    }
}
