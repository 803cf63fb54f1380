/*
 * Exposes a device's retain memory settings (retain mode, start address and end address) to an
 * editor view. Each value is read lazily from the device object through the DDF wrapper and cached
 * in a nullable field. Changes to the mode or start address go through SetValueToDevObj, which
 * runs a callback on a writable device object and then commits it through the object manager. A
 * mode change may first ask the user to confirm, then resets the start address based on UPS mode,
 * closes persistent GVL editors and notifies the persistent GVL service. UPS mode change events
 * repeat the same start-address reset.
 */
using System;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.RetainSetting.DDFWrapper;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Core;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.RetainSetting.ViewModel
{
    /// <summary>
    /// ViewModel class for RetainSettingsView
    /// Handles validation, load, save and variable update.
    /// </summary>
    public class RetainSettingsVM : ValidatableViewModelBase
    {
        #region member variable
        /// <summary>
        /// Read from the device in the constructor and updated by the UPS mode event; it decides
        /// whether MDev mode forces the start address to "0" and feeds the minimum start address
        /// used in validation.
        /// </summary>
        private bool _upsMode;
        /// <summary>
        /// Null until the RetainMemoryMode getter first reads the device.
        /// </summary>
        private RetainMode? _retainMemoryMode = null;
        private IPersistentGVLService _persistentService;
        /// <summary>
        /// Kept as text so the view can hold non-numeric input for validation; null until the
        /// getter first reads it.
        /// </summary>
        private string _startAddress = null; 
        private uint? _startAddressDefaultValue = null;
        private uint? _endAddress = null;
        private bool _disposed = false;
        #endregion

        #region constructor/destructor
        internal RetainSettingsVM(IDeviceEditorFrame deviceEditorFrame)
        {
            // Must be assigned first, because DeviceObjectToRead, used by the next two lines, goes
            // through this frame.
            DeviceEditorFrame = deviceEditorFrame;
            DDFWrapper = new RetainSettingDDFWrapper(DeviceObjectToRead);
            _upsMode = Utilities.GetUpsMode(DeviceObjectToRead);
            PublishEvents();
            APEnvironment.EventMgr.AddEventHandler<UpsMdoeChangedEventArgs>(EventNameConstants.UPS_MODE_CHANGED_EVENT_NAME, OnUpsModeChanged); 
        }
        #endregion

        #region properties
        private IEventManager EventMgr => APEnvironment.EventMgr;
        #endregion

        private void PublishEvents()
        {
            // Registers a publisher under the UPS mode event name; RevokeEvents removes it by that
            // same name.
            EventMgr.AddEventPublisher<UpsMdoeChangedEventArgs>(EventNameConstants.UPS_MODE_CHANGED_EVENT_NAME, new EventPublisher<UpsMdoeChangedEventArgs>(null));
        }

        private void RevokeEvents()
        {
            EventMgr.RemoveEventPublisher(EventNameConstants.UPS_MODE_CHANGED_EVENT_NAME);
        }

        /// <summary>
        /// Applies the same start-address rule as the RetainMemoryMode setter: for example, mode
        /// MDev with UPS on gives "0", while any other case gives the default start address as
        /// text.
        /// </summary>
        private void OnUpsModeChanged(object sender, UpsMdoeChangedEventArgs e)
        {
            _upsMode = e.UpsMode;
            if(RetainMemoryMode.Equals(RetainMode.MDev) && _upsMode)
            {
                StartAddress = "0";
            }
            else
            {
                StartAddress = StartAddressDefaultValue.ToString();
            }
            // Validation runs explicitly because the StartAddress setter returns early without
            // validating when the text is unchanged, yet the allowed minimum still depends on the
            // new _upsMode.
            ValidateProperty(nameof(StartAddress), _startAddress);
            RaisePropertyChanged(nameof(StartAddress));
        }

        #region member function
        private void ClosePersistentVarEditor()
        {
            Guid objectGuid = PersistentSettingHelper.GetPersistentObjectGuid(DeviceObjectToRead);
            CloseEditor(objectGuid);
        }

        /// <summary>
        /// Closes every open editor view for the given object in the current project.
        /// </summary>
        private void CloseEditor(Guid objectGuid)
        {
            int projectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
            IEditorView[] editors = APEnvironment.Engine.Frame.GetEditorViews(projectHandle, objectGuid);
            foreach (IEditorView editor in editors)
            {
                APEnvironment.Engine.Frame.CloseView(editor);
            }
        }

        /// <summary>
        /// Returns whether a mode change may go ahead. Only MDev is checked: with no old variables
        /// it proceeds; with old variables but an empty persistent object guid it stops; otherwise
        /// the user decides, and only OK proceeds.
        /// </summary>
        private bool ProcessOldPersistentMode(RetainMode value)
        {
            if (value == RetainMode.MDev)
            {
                if (!PersistentSettingHelper.ExistOldVariables(DeviceObjectToRead))
                {
                    return true;
                }

                Guid persistentVariableGuid = PersistentSettingHelper.GetPersistentObjectGuid(DeviceObjectToRead);
                if(persistentVariableGuid == Guid.Empty)
                {
                    return false;
                }

                // Get persistent GVL object name
                string objectName = APEnvironment.PSHelper.FindNode(persistentVariableGuid, DeviceObjectToRead.MetaObject.ProjectHandle).GetName(true);

                View.NewModeMessageBox msgBox = new View.NewModeMessageBox(objectName);
                return msgBox.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK;
            }
            return true;
        }
        #endregion

        #region public Properties
        public RetainMode RetainMemoryMode
        {
            get
            {
                if (_retainMemoryMode.HasValue)
                {
                    return _retainMemoryMode.Value;
                }

                // If the wrapper returns null, .Value throws InvalidOperationException.
                RetainMode? retainMode = DDFWrapper.GetRetainMemoryMode(DeviceObjectToRead); 
                _retainMemoryMode = retainMode.Value; 
                return _retainMemoryMode.Value; 
            }

            set
            {
                // While the field is still null, this comparison is false, so the first set always
                // proceeds.
                if(_retainMemoryMode.Equals(value))
                {
                    return;
                }

                // On cancel, both the device and the cached mode stay unchanged.
                if (!ProcessOldPersistentMode(value))
                {
                    return;
                }
                
                // Save in device
                if (!SetValueToDevObj(DeviceEditorFrame, deviceObject => 
                {
                   // The mode is stored as its integer value in text; if the commit fails, the
                   // setter returns before updating the cache.
                   DDFWrapper.SetValue(deviceObject, DDFWrapper.RetainMode, ((int)value).ToString()); 
                }))
                {
                    return;
                }

                // The cache is updated only after the device write succeeded.
                Set(ref _retainMemoryMode, value);

                if (value.Equals(RetainMode.MDev) && _upsMode)
                {
                    StartAddress = "0";
                }
                else
                {
                    StartAddress = StartAddressDefaultValue.ToString();
                }
                // Raised here because the StartAddress setter may have returned early when the
                // text did not change.
                RaisePropertyChanged(nameof(StartAddress));

                ClosePersistentVarEditor();

                // The service receives true only for MDev mode.
                if (!(PersistentService is null))
                {
                    PersistentService.UpdatePersistentMode(DeviceObjectToRead.MetaObject.ProjectHandle, 
                        DeviceObjectToRead.MetaObject.ObjectGuid, value == RetainMode.MDev);
                }
            }
        }

        /// <summary>
        /// Created on first use and reused afterward.
        /// </summary>
        private IPersistentGVLService PersistentService
        {
            get
            {
                if(_persistentService is null)
                {
                    _persistentService = APEnvironment.CreatePersistentGVLService();
                }
                return _persistentService;
            }
        }

        public string StartAddress
        {
            get
            {
                if (!(_startAddress is null))
                {
                    return _startAddress;
                }
                
                // A null result becomes an empty string through Nullable ToString, which later
                // fails uint.TryParse in validation.
                uint? uintStartAddress = DDFWrapper.GetStartAddress(DeviceObjectToRead);
                _startAddress = uintStartAddress.ToString();
                // On the first read, the value is validated and announced to the view.
                ValidateProperty(nameof(StartAddress), _startAddress);
                RaisePropertyChanged(nameof(StartAddress));

                return _startAddress;
            }
            set
            {
                if (_startAddress.Equals(value))
                {
                    return;
                }

                // Save in device
                if (!SetValueToDevObj(DeviceEditorFrame, deviceObj =>
                {
                  // The text is written to the device before validation runs, so out-of-range
                  // values are stored and only reported through the validation error.
                  DDFWrapper.SetValue(deviceObj, DDFWrapper.StartAddress, value.ToString());  
                }))
                {
                    return;
                }

                Set(ref _startAddress, value);
                ValidateProperty(nameof(StartAddress), value); 
            }
        }

        /// <summary>
        /// The default start address, also shown as the lower bound in the error message.
        /// </summary>
        private uint StartAddressDefaultValue
        {
            get
            {
                if (_startAddressDefaultValue.HasValue)
                {
                    return _startAddressDefaultValue.Value;
                }

                _startAddressDefaultValue = DDFWrapper.GetStartAddressDefaultValue(DeviceObjectToRead); 
                return _startAddressDefaultValue.Value; 
            }
        }

        /// <summary>
        /// The upper bound for the start address; read once and cached.
        /// </summary>
        public uint EndAddress
        {
            get
            {
                if (_endAddress.HasValue)
                {
                    return _endAddress.Value;
                }

                _endAddress = DDFWrapper.GetEndAddress(DeviceObjectToRead); 
                return _endAddress.Value; 
            }
        }

        /// <summary>
        /// False when the wrapper or device object is missing; otherwise the wrapper decides from
        /// the device identification.
        /// </summary>
        internal bool IsSupported
        {
            get
            {
                return !(DDFWrapper is null) && !(DeviceObjectToRead is null) 
                    && DDFWrapper.IsTargetDevice(DeviceObjectToRead.DeviceIdentificationNoSimulation);
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// The read path passes false to GetDeviceObject, while SetValueToDevObj passes true to get
        /// the object it writes to.
        /// </summary>
        private IDeviceObject5 DeviceObjectToRead => DeviceEditorFrame.GetDeviceObject(false) as IDeviceObject5; 
        private IDeviceEditorFrame DeviceEditorFrame { get; }
        private RetainSettingDDFWrapper DDFWrapper { get; }
        private IObjectManager20 ObjectManager => APEnvironment.ObjectMgr;
        #endregion

        #region validation
        /// <summary>
        /// Returns an empty string when valid, otherwise a message naming the default and end
        /// addresses. Non-numeric text fails in every mode, and RetainVar mode accepts any parsed
        /// uint. Other modes need minStart &lt;= value &lt;= EndAddress; for example, with
        /// EndAddress 500, "600" fails.
        /// </summary>
        [PropertyValidate(nameof(StartAddress))]
        public string ValidateStartAddress(string value)
        {
            uint uValue;
            if (!uint.TryParse(value, out uValue))
            {
                return string.Format(Resources.Resource.PARAM_VAIDATION_ERR_OUT_RANGE, 
                    Resources.Resource.RETAIN_SETTING_START_MEMORY_ADDRESS_LABEL, StartAddressDefaultValue, EndAddress);
            }

            if (RetainMemoryMode.Equals(RetainMode.RetainVar))
            {
                return string.Empty;
            }

            uint minStartAddress = Utilities.GetMinStartAddress(StartAddressDefaultValue, _upsMode);
            if (uValue <= EndAddress && uValue >= minStartAddress)
            {
                return string.Empty;
            }

            return string.Format(Resources.Resource.PARAM_VAIDATION_ERR_OUT_RANGE, 
                Resources.Resource.RETAIN_SETTING_START_MEMORY_ADDRESS_LABEL, StartAddressDefaultValue, EndAddress);
        }
        #endregion

        #region Button Clicked
        /// <summary>
        /// Shows a wait cursor while clearing addresses for the device's object guid. Nothing
        /// happens when there is no device object, errors are only logged, and the finally block
        /// always restores the previous cursor.
        /// </summary>
        internal void ClearMAddress()
        {
            var cursor = SystemInstances.FrameForm.Cursor;
            SystemInstances.FrameForm.Cursor = Cursors.WaitCursor;
            try
            {
                Guid? guid = DeviceObjectToRead?.MetaObject?.ObjectGuid;

                if (guid.HasValue)
                {
                    ClearAddressWorker clearMClearWorker = new ClearAddressWorker();
                    clearMClearWorker.Clear(guid.Value);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
            finally
            {
                SystemInstances.FrameForm.Cursor = cursor;
            }
        }
        #endregion

        #region helper function
        /// <summary>
        /// Set value to DeviceObject
        /// </summary>
        /// <param name="editor">
        /// The editor
        /// </param>
        /// <param name="setValueCallback">
        /// Set value call back by DeviceObject
        /// </param>
        private bool SetValueToDevObj(object editor, Action<IDeviceObject5> setValueCallback)
        {
            bool bSaveSucc = false;
            IDeviceObject5 deviceObj = DeviceEditorFrame.GetDeviceObject(true) as IDeviceObject5;
            // Returns false without calling SetObject when no writable device object is available.
            if (deviceObj is null)
            {
                return false;
            }
            try
            {
                setValueCallback.Invoke(deviceObj);
                bSaveSucc = true;
                return bSaveSucc;
            }
            catch(Exception ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
                return false;
            }
            finally
            {
                // Commits whether or not the callback succeeded, passing bSaveSucc, which is true
                // only when the callback returned without throwing.
                ObjectManager.SetObject(deviceObj.MetaObject, bSaveSucc, editor);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call does nothing.
            if (_disposed)
                return;

            if (disposing)
            {
                // The event publisher is removed only on an explicit dispose, not from a finalizer
                // path.
                RevokeEvents();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
