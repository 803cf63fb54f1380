/*
 * Lets the user choose the retain size mode of a device and read or write that mode on the
 * controller. The view model reads a boolean device parameter at construction and checks exactly
 * one of two options. Checking the extended option writes the parameter back and commits the
 * device object; checking the default option instead raises a UPS mode changed event. Two commands
 * use the shell command service to read the mode from the controller or write it.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.SystemSettings
{
    /// <summary>
    /// RetainSizeView.xaml 的互動邏輯
    /// </summary>
    public partial class RetainSizeView : UserControl
    {
        /// <summary>
        /// The view's data context is a new view model built from the same frame and command
        /// service.
        /// </summary>
        internal RetainSizeView(IDeviceEditorFrame parent, InternalShellCmdService scs)
        {
            InitializeComponent();

            DataContext = new RetainSizeViewModel(parent, scs);
        }
    }

    internal class RetainSizeViewModel : ViewModelBase
    {
        /// <summary>
        /// Device parameter id holding the retain size flag.
        /// </summary>
        public const long RETAIN_SIZE_ID = 55006; //RETAIN SIZE = 55006

        private readonly IParameter _retainSizeParameter;
        private readonly IDeviceEditorFrame _parent;
        private readonly InternalShellCmdService shellCmdService;

        private string _deviceRetainSizeModeText = string.Empty;

        private IObjectManager20 ObjectManager
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        /// <summary>
        /// With a null frame or service it returns at once, leaving all fields unset. It registers
        /// the frame with the command service and reads the parameter from a read-only device
        /// object. If the parameter is missing, neither option is checked. A value that is not a
        /// boolean throws InvalidCastException out of the constructor.
        /// </summary>
        public RetainSizeViewModel(IDeviceEditorFrame parent, InternalShellCmdService scs)
        {
            if (parent == null || scs == null)
            {
                return;
            }
            _parent = parent;
            shellCmdService = scs;
            shellCmdService.SetDeviceEditorFrame(parent);

            var devObj = parent.GetDeviceObject(false) as IDeviceObject5;
            _retainSizeParameter = devObj.DeviceParameterSet.GetParameter(RETAIN_SIZE_ID);

            if (_retainSizeParameter == null)
            {
                return;
            }

            if (GetRetainSizeValue())
            {
                _extendChecked = true;
            }
            else
            {
                _defaultChecked = true;
            }

            // Needed because the backing fields were set directly instead of through Set.
            RaisePropertyChanged("DefaultChecked");
            RaisePropertyChanged("ExtendChecked");
        }

        private bool _defaultChecked;

        public bool DefaultChecked
        {
            get
            {
                return _defaultChecked;
            }
            set
            {
                if (_defaultChecked == value)
                {
                    return;
                }

                // Asks for confirmation only when the option is being turned on; Cancel leaves it
                // unchanged.
                if (!_defaultChecked)
                {
                    if (MessageBox.Show(Resource.RETAIN_SIZE_MSGBOX_TEXT, Resource.RETAIN_MSGBOX_CAPTION, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }

                Set(ref _defaultChecked, value);
                // Raised after the change with the negated value, so checking default sends false.
                // The parameter itself is not written here.
                APEnvironment.EventMgr.RaiseEvent(EventNameConstants.UPS_MODE_CHANGED_EVENT_NAME, null, new UpsMdoeChangedEventArgs(!_defaultChecked));
            }
        }

        private bool _extendChecked;

        public bool ExtendChecked
        {
            get
            {
                return _extendChecked;
            }
            set
            {
                if (_extendChecked == value)
                {
                    return;
                }

                // Confirmation follows the same rule as DefaultChecked.
                if (!_extendChecked)
                {
                    if (MessageBox.Show(Resource.RETAIN_SIZE_MSGBOX_TEXT, Resource.RETAIN_MSGBOX_CAPTION, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }

                Set(ref _extendChecked, value);
                // Writes the new state to the device parameter.
                SetRetainSizeValue(value);
            }
        }

        public string DeviceRetainSizeModeText
        {
            get
            {
                return _deviceRetainSizeModeText;
            }
            set
            {
                if (_deviceRetainSizeModeText == value)
                {
                    return;
                }

                Set(ref _deviceRetainSizeModeText, value);
            }
        }

        private bool shellCommandEnable;

        public bool ShellCommandEnable
        {
            get
            {
                return shellCommandEnable;
            }
            set
            {
                if (shellCommandEnable == value)
                {
                    return;
                }

                Set(ref shellCommandEnable, value);
            }
        }

        public RelayCommand GetRetainSizeModeCommand
        {
            get
            {
                return new RelayCommand(ReadRetainSizeModeFun);
            }
        }

        private void ReadRetainSizeModeFun()
        {
            // Cleared first, so a failed read (a null mode) leaves the text empty rather than
            // stale.
            DeviceRetainSizeModeText = string.Empty;

            var retainSizeMode = shellCmdService.ReadRetainSizeModeFromController();
            if (retainSizeMode.HasValue)
            {
                DeviceRetainSizeModeText = ConvertEnumToString(retainSizeMode.Value);
            }
        }

        private string ConvertEnumToString(RetainSizeMode mode)
        {
            // Any value other than DefaultMode is shown as extended mode.
            switch (mode)
            {
                case RetainSizeMode.DefaultMode:
                    return Resource.RETAIN_SIZE_MODE_DEFAULT_MODE;
                case RetainSizeMode.ExtendedMode:
                default:
                    return Resource.RETAIN_SIZE_MODE_EXTENDED_MODE;
            }
        }

        public RelayCommand OnlineWriteRetainSizeMode
        {
            get
            {
                // Creates a new command on every access; it always passes true to the service.
                return new RelayCommand(() => { shellCmdService.WriteRetainSizeModeToController(true); });
            }
        }

        /// <summary>
        /// Refetches a modifiable device object on every call and writes the flag in lower case, so
        /// true becomes "true". Exceptions are logged, and the finally block commits the object,
        /// marked modified only if the write succeeded.
        /// </summary>
        private void SetRetainSizeValue(bool val)
        {
            bool bModified = false;
            IDeviceObject5 obj = _parent.GetDeviceObject(true) as IDeviceObject5; //修改讀取方式，每次設定的時候重新讀取一次
            try
            {
                var retainSizeParameter = obj.DeviceParameterSet.GetParameter(RETAIN_SIZE_ID);
                retainSizeParameter.Value = val.ToString().ToLower();
                bModified = true;
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
            finally
            {
                ObjectManager.SetObject(obj.MetaObject, bModified, _parent);
            }
        }

        /// <summary>
        /// bool.TryParse ignores case, so "True" and "true" both parse; any other text throws
        /// InvalidCastException.
        /// </summary>
        private bool GetRetainSizeValue()
        {
            bool retainSize;
            if (bool.TryParse(_retainSizeParameter.Value, out retainSize))
            {
                return retainSize;
            }

            throw new InvalidCastException();
        }
    }
}
