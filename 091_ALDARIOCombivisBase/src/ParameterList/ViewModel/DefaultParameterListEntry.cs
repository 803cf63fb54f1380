/*
 * Wraps one stored parameter-list line and exposes its fields as properties that raise change
 * notifications; every property except Index reads and writes straight through to the storage
 * item. It builds the parameter-model object in ListParameter lazily from the device reference,
 * address, CANopen mode and sub-index, and caches it. Setters for the values that lookup depends
 * on clear the cache through ResetParameterInformation. GetColumnContent and IsColumnEditable map
 * table columns onto these properties. FixExplicitServiceMode fills in default service settings
 * once per storage item and records that in the item.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using ALDARIO.Combivis.Base.DeviceCommSettings;
using ALDARIO.Combivis.Base.OnlineStatus;
using ALDARIO.Combivis.Base.ParameterList.StorageModel;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.Utilities.NotifyPropertyChanged;

namespace ALDARIO.Combivis.Base.ParameterList.ViewModel
{
    /// <summary>
    /// Default entry for parameter lists
    /// </summary>
    public class DefaultParameterListEntry : NPCBase, IDefaultParameterListEntry
    {
        #region private fields
        /// <summary>
        /// The storage item holds every persisted value of this entry, so any change made through
        /// these properties lands directly in the storage model.
        /// </summary>
        private DefaultListParameterStorageItem _storageItem;
        /// <summary>
        /// Cached parameter-model object; null means ListParameter rebuilds it on its next read.
        /// </summary>
        private IKEBDeviceParameter _listParameter;

        /// <summary>
        /// Position of this line in the list, held only here and never written to the storage item.
        /// </summary>
        private int _index;
        #endregion

        #region ctor
        /// <summary>
        /// The storage item is not null-checked here, but nearly every member dereferences it, so a
        /// null item throws on first use.
        /// </summary>
        public DefaultParameterListEntry(DefaultListParameterStorageItem storageItem)
        {
            _storageItem = storageItem;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Returns the corresponding entry in the storage model
        /// </summary>
        /// <returns></returns>
        public GenericObject2 GetStorageModelEntry()
        {
            // Returns the same storage item the entry reads from, not a copy, so callers that edit
            // it change this entry too.
            return _storageItem;
        }

        /// <summary>
        /// returns the content for the specified column
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public string GetColumnContent(ParameterListColumnIndex column)
        {
            // Columns not named below yield an empty string. Several cases go through
            // ListParameter, which builds the parameter object on its first read.
            switch (column)
            {
                case ParameterListColumnIndex.Index:
                    return Index.ToString();
                case ParameterListColumnIndex.DeviceRef:
                    return this.DeviceReference.ToString();
                case ParameterListColumnIndex.DeviceName:
                    return this.DeviceName;
                case ParameterListColumnIndex.Address:
                    // Formats the address as four upper-case hex digits, e.g. 4660 becomes
                    // "0x1234" and 10 becomes "0x000A".
                    return string.Format("0x{0:X4}", this.Address);
                case ParameterListColumnIndex.SubIndex:
                    // A sub-index only has meaning in CANopen mode; otherwise the column shows
                    // "-".
                    return this.UseCANopenMode ? this.SubIndex.ToString() : "-";
                case ParameterListColumnIndex.SetCode:
                    return this.ListParameter.GetSetCodeDisplayString();
                case ParameterListColumnIndex.RW_Mode:
                    return this.AccessMode.ToString();
                case ParameterListColumnIndex.IDText:
                    return this.ListParameter.XML_Parameter.IDText;
                case ParameterListColumnIndex.DefaultParameterName:
                    return this.ListParameter.XML_Parameter.LocalizedName;
                case ParameterListColumnIndex.UserDefinedName:
                    return this.UserDefinedName;
                case ParameterListColumnIndex.Value:
                    return this.OfflineDeviceValue;
                case ParameterListColumnIndex.CommDisplay:
                    return this.ListParameter.CommunicationDisplayString;
                case ParameterListColumnIndex.Comment:
                    return this.Comment;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// returns true, if the specified column is editable; false otherwise
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public bool IsColumnEditable(ParameterListColumnIndex column)
        {
            // Address has no setter, and Index, IDText and DefaultParameterName are derived
            // values, so those columns are read-only; unknown columns are also read-only.
            switch (column)
            {
                case ParameterListColumnIndex.Index:
                case ParameterListColumnIndex.Address:
                case ParameterListColumnIndex.IDText:
                case ParameterListColumnIndex.DefaultParameterName:
                    return false;

                case ParameterListColumnIndex.DeviceRef:
                case ParameterListColumnIndex.DeviceName:
                case ParameterListColumnIndex.SubIndex:
                case ParameterListColumnIndex.SetCode:
                case ParameterListColumnIndex.RW_Mode:
                case ParameterListColumnIndex.UserDefinedName:
                case ParameterListColumnIndex.Value:
                case ParameterListColumnIndex.CommDisplay:
                case ParameterListColumnIndex.Comment:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region default table model columns

        /// <summary>
        /// Address of the device to which the parameter is related
        /// </summary>
        public int DeviceReference
        {
            get
            {
                return _storageItem.DeviceReference;
            }
            set
            {
                // The parameter lookup depends on the device reference, so the cached parameter is
                // dropped; DeviceName is derived from it, so both names are notified.
                if(_storageItem.DeviceReference != value)
                {
                    _storageItem.DeviceReference = value;

                    this.ResetParameterInformation();

                    this.NotifyChanged("DeviceReference", "DeviceName");
                }
            }
        }

        /// <summary>
        /// The unique id of this parameter list line.
        /// </summary>
        public long PositionID
        {
            get
            {
                // Unlike the other setters, this one neither compares the old value nor raises a
                // notification.
                return _storageItem.PositionID;
            }
            set
            {
                _storageItem.PositionID = value;
            }
        }

        /// <summary>
        /// A comment to the parameter
        /// </summary>
        public string Comment
        {
            // A null stored comment reads as an empty string, but the setter compares against the
            // raw stored value, so assigning "" over null still writes and notifies.
            get { return _storageItem.Comment ?? string.Empty; }
            set
            {
                if (_storageItem.Comment != value)
                {
                    _storageItem.Comment = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Index of this entry (line) in the parameter list
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }

        /// <summary>
        /// The parameter's user defined name.
        /// </summary>
        public string UserDefinedName
        {
            get
            {
                // With no stored user name, the parameter's localized default name is shown, which
                // may build ListParameter; assigning null returns to that fallback.
                return _storageItem.UserDefinedName ?? this.ListParameter.XML_Parameter.LocalizedName;
            }
            set
            {
                if(_storageItem.UserDefinedName != value)
                {
                    _storageItem.UserDefinedName = value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// Method to conditionally serialize <see cref="UserDefinedName"/>
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeUserDefinedName()
        {
            // Only an explicitly stored name is serialized, so the fallback default name is never
            // persisted as if the user had typed it.
            return _storageItem.UserDefinedName != null;
        }

        /// <summary>
        /// indicates, whether the parameter is Read or Write
        /// </summary>
        public ParameterAccessModes AccessMode
        {
            // The stored int flags are cast straight to the enum with no range check.
            get { return (ParameterAccessModes)_storageItem.ReadWriteFlags; }
            set
            {
                if (_storageItem.ReadWriteFlags != (int)value)
                {
                    _storageItem.ReadWriteFlags = (int)value;
                    NotifyChanged();
                }
            }
        }

        /// <summary>
        /// parameter object from the parameter model, representing the list parameter
        /// </summary>
        public IKEBDeviceParameter ListParameter
        {
            get
            {
                if (_listParameter == null)
                {
                    ushort deviceRef = (ushort)this.DeviceReference;

                    // When the device has status information, its active operator configuration is
                    // searched first.
                    IDeviceStatusInfo deviceInfo = OnlineStatusMonitor.SINGLETON.GetDeviceStatusInfo(deviceRef);

                    IXML_ParameterBaseViewModel xmlParameterVm;

                    if (deviceInfo != null)
                    {
                        xmlParameterVm = ParameterModelUtilities.GetDeviceInfo(deviceInfo.ActiveOperatorConfigID).GetParameter(Address);
                        // If the operator configuration has only a dummy at this address, the
                        // lookup falls back to the active device configuration.
                        if (xmlParameterVm.IsDummy)
                        {
                            xmlParameterVm = ParameterModelUtilities.GetDeviceInfo(deviceInfo.ActiveDeviceConfigID).GetParameter(Address);
                        }
                    }
                    else
                    {
                        // Without status information the lookup uses config id -1.
                        xmlParameterVm = ParameterModelUtilities.GetDeviceInfo(-1).GetParameter(Address);
                    }
                    // In CANopen mode the sub-parameter at SubIndex is used if it exists; e.g.
                    // SubIndex 2 with three sub-parameters picks element 2, while SubIndex 3 keeps
                    // the parameter found above.
                    if (this.UseCANopenMode && (xmlParameterVm.MainParameter.SubParameters.Count > this.SubIndex))
                    {
                        xmlParameterVm = xmlParameterVm.MainParameter.SubParameters[this.SubIndex];
                    }



                    // The new object copies sub-index, set code and mode from storage as they are
                    // now; later SetCode changes are pushed into it, and the other changes clear
                    // the cache instead.
                    _listParameter = ParameterModelUtilities.CreateDeviceParameter(xmlParameterVm, DeviceReference);
                    _listParameter.SubIndex = this.SubIndex;
                    _listParameter.SetCode = this.SetCode;
                    _listParameter.UseCANopenMode = this.UseCANopenMode;
                }
                return _listParameter;
            }
        }

        /// <summary>
        /// setting for the flag bit on_CANopenMode
        /// </summary>
        public bool UseCANopenMode
        {
            get
            {
                return _storageItem.UseCANopenMode;
            }
            set
            {
                if (_storageItem.UseCANopenMode != value)
                {
                    _storageItem.UseCANopenMode = value;

                    // The sub-parameter choice depends on the mode, so the cache is dropped;
                    // SubIndex and SetCode are notified because their meaning depends on the mode.
                    this.ResetParameterInformation();

                    this.NotifyChanged("UseCANopenMode", "SubIndex", "SetCode");
                }
            }
        }

        public string DeviceName
        {
            get
            {
                // Looked up on every read rather than cached, so it follows renames of the device.
                return ObjectAndDeviceTreeHelper.GetDeviceName(this.DeviceReference);
            }
        }

        /// <summary>
        /// the parameter's address
        /// </summary>
        public int Address
        {
            get
            {
                // Read-only here, so the address that ListParameter is built from never changes
                // for an entry.
                return _storageItem.Address;
            }
        }

        /// <summary>
        /// subindex of the parameter, if <see cref="UseCANopenMode"/>
        /// </summary>
        public byte SubIndex
        {
            get
            {
                return _storageItem.SubIndex;

            }
            set
            {
                if (_storageItem.SubIndex != value)
                {
                    _storageItem.SubIndex = value;

                    // Sub-index selects the sub-parameter inside ListParameter, so the cached
                    // object must be rebuilt.
                    this.ResetParameterInformation();

                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// the parameter's set code
        /// </summary>
        public int SetCode
        {
            get
            {
                return _storageItem.SetCode;
            }
            set
            {
                if (_storageItem.SetCode != value)
                {
                    _storageItem.SetCode = value;
                    // Set code does not affect which parameter is chosen, so the cached object is
                    // updated in place instead of being rebuilt; if no cache exists, the getter
                    // builds one first.
                    this.ListParameter.SetCode = this.SetCode;

                    this.NotifyChanged();
                }
            }
        }

        /// <summary>
        /// value in device units from parameter list
        /// </summary>
        public int OfflineValue
        {
            get
            {
                return _storageItem.OfflineValue;
            }
            set
            {
                if (_storageItem.OfflineValue != value)
                {
                    _storageItem.OfflineValue = value;

                    // OfflineDeviceValue is computed from this value, so both are notified.
                    this.NotifyChanged("OfflineValue", "OfflineDeviceValue");
                }
            }
        }

        /// <summary>
        /// value from the offline parameter list converted to a string display representation
        /// </summary>
        public string OfflineDeviceValue
        {
            get
            {
                // The raw stored int is formatted by the XML parameter's own conversion.
                return this.ListParameter.XML_Parameter.DeviceValueToString(this.OfflineValue);
            }
        }
        #endregion

        #region Implementation of IParameterListEntry
        /// <summary>
        /// returns the type <see cref="SpecialListParameterType.DefaultListParameter"/>
        /// </summary>
        public SpecialListParameterType Type
        {
            get
            {
                return SpecialListParameterType.DefaultListParameter;
            }
        }
        #endregion

        /// <summary>
        /// applies the default checks for explicit services to the current entry (based on the current address)
        /// </summary>
        public void FixExplicitServiceMode()
        {
            // The flag lives in the storage item, so the defaults are applied only once per item,
            // even across new entry objects built over the same item.
            if (!_storageItem.UseCANopenModeExplicitlySet)
            {
                IExplicitServiceSettings defaultSettings = DeviceCommSettingsHelper.ServiceHelper.GetDefaultExplicitServiceSettings(this.ListParameter);
                // Setting the mode may clear the cached parameter; afterwards only the default
                // that matches the chosen mode, sub-index or set code, is applied.
                this.UseCANopenMode = defaultSettings.UseCANopenMode;

                if (this.UseCANopenMode)
                {
                    this.SubIndex = defaultSettings.SubIndex;
                }
                else
                {
                    this.SetCode = defaultSettings.SetCode;
                }

                // Marked after applying, so later calls leave user-edited settings untouched.
                _storageItem.UseCANopenModeExplicitlySet = true;
            }
        }

        /// <summary>
        /// Resets the stored parameter information (<see cref="ListParameter"/>)
        /// </summary>
        public void ResetParameterInformation()
        {
            // Only clears the cache; the next ListParameter read builds a fresh object from the
            // current stored values.
            _listParameter = null;
            NotifyChanged("ListParameter");
        }
    }
}
