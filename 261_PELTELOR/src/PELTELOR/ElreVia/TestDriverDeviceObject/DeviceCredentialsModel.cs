/*
 * Holds the login settings of a test action that connects to a device: user name, password,
 * credentials scope, a flag for whether credentials are used, and the device name. It raises
 * change notifications for a bound view. IsSpecific turns the scope text into the choice between
 * credentials kept by the device object and credentials kept in the test action. The
 * IDataErrorInfo members report a missing user name while credentials are in use.
 */
using System;
using PELTELOR.ElreVia.TestManager.Execution;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class DeviceCredentialsModel : AbstractPropertyChangeModel, IDataErrorInfo
    {
        public const string CFG_LOGIN_USERNAME = "LoginUsername";
        public const string CFG_LOGIN_PASSWORD = "LoginPassword";
        public const string CFG_LOGIN_CREDENTIALS_SCOPE = "LoginCredentialsScope";
        /// <summary>
        /// Also used as the notification name of UseCredentials, which is a different string.
        /// </summary>
        public const string CFG_CREDENTIALS_SUBPPAGE_USE = "UseCredentials";
        public const string CFG_LOGIN_CREDENTIALS_SCOPE_DEFAULT = "Default";
        public const string CFG_LOGIN_CREDENTIALS_SCOPE_DEVICE = "Device";
        public const string DEVICE_NAME = "DeviceName";


        /// <summary>
        /// When the device name is already fixed by the caller, DeviceName changes raise no
        /// notification. IsInitialized starts false and is only changed by callers.
        /// </summary>
        public DeviceCredentialsModel(bool isDevicenameAlreadyDefines)
        {
            _bDevicenameIsAlreadyDefined = isDevicenameAlreadyDefines;
            IsInitialized = false;
        }

        public string LoginUsername
        {
            get { return _stUsername; }
            set
            {
                _stUsername = value;
                NotifyPropertyChanged(CFG_LOGIN_USERNAME);
            }
        }


        public string LoginPassword
        {
            get { return _stPassword; }
            set
            {
                _stPassword = value;
                NotifyPropertyChanged(CFG_LOGIN_PASSWORD);
            }
        }

        public string LoginCredentialsScope
        {
            get { return _stLoginCredentialsScope; }
            set
            {
                _stLoginCredentialsScope = value;
                NotifyPropertyChanged(CFG_LOGIN_CREDENTIALS_SCOPE);
            }
        }

        public bool UseCredentials
        {
            get { return _bUseCredentials; }
            set
            {
                _bUseCredentials = value;
                NotifyPropertyChanged(CFG_CREDENTIALS_SUBPPAGE_USE);
            }
        }

        public string DeviceName
        {
            get { return _stDeviceName; }
            set
            {
                _stDeviceName = value;
                // The value is stored in every case; only the notification is skipped for a preset
                // device name.
                if (!_bDevicenameIsAlreadyDefined)
                {
                    NotifyPropertyChanged(DEVICE_NAME);
                }
            }
        }

        /// <summary>
        /// True: Login information are device attributes and stored by the device object.
        /// False: Login information are stored in the test action; see LoginUsername etc.
        /// </summary>
        public bool IsSpecific
        {
            // The comparison ignores case, so "device" gives true and "DEFAULT" gives false. Any
            // other text throws a configuration entry exception naming the scope key. The scope
            // must be set before this is read, because Equals is called on it.
            get 
            {
                if (LoginCredentialsScope.Equals(CFG_LOGIN_CREDENTIALS_SCOPE_DEFAULT, 
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                else if (LoginCredentialsScope.Equals(CFG_LOGIN_CREDENTIALS_SCOPE_DEVICE, 
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }

                throw new TestActionConfigurationEntryException(
                    "Invalid scope type: " + LoginCredentialsScope,
                    CFG_LOGIN_CREDENTIALS_SCOPE);
            }
        }

        public bool IsInitialized
        {
            get;
            set;
        }

        #region IDataErrorInfo Member

        /// <summary>
        /// Returns the last message stored by the indexer. The indexer itself returns empty text
        /// once the user name is valid.
        /// </summary>
        public string Error
        {
            get { return _stLastError; }
        }

        /// <summary>
        /// Only LoginUsername is checked. For example, with UseCredentials true and an empty or
        /// null user name, it returns "Please enter a username"; with UseCredentials false, any
        /// user name passes.
        /// </summary>
        public string this[string columnName]
        {
            get 
            {
                if (columnName == CFG_LOGIN_USERNAME)
                {
                    if (UseCredentials
                        && string.IsNullOrEmpty(_stUsername))
                    {
                        _stLastError = "Please enter a username";
                        return _stLastError;
                    }
                    return string.Empty;
                }
                return string.Empty;
            }
        }	

        #endregion
	

        private bool _bDevicenameIsAlreadyDefined;
        private string _stUsername;
        private string _stPassword;
        private string _stLoginCredentialsScope;
        private bool _bUseCredentials;
        private string _stDeviceName;
        private string _stLastError;
    }
}
