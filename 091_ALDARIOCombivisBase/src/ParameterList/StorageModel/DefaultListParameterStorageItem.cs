/*
 * Holds the stored data of one ordinary parameter row in a parameter list. This covers a device
 * parameter address with subindex, set code, read/write flags, device reference and component,
 * plus a user-defined name, an offline value and a comment. Each property is backed by a private
 * field and tagged with a storage name, a storage version and copy duplication.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace ALDARIO.Combivis.Base.ParameterList.StorageModel
{
    [TypeGuid("{7382BC29-B6B4-4DDC-8790-AEDE4B745F42}")]
    [StorageVersion("0.0.0.0")]
    public class DefaultListParameterStorageItem : GenericObject2
    {
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("UserDefinedName")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public string UserDefinedName
        {
            get { return _userDefinedName; }
            set { _userDefinedName = value; }
        }
        private string _userDefinedName;

        /// <summary>
        /// Stored under the name "PreparedValue", not under the property name. Renaming the
        /// property keeps existing data readable, but changing this string does not.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("PreparedValue")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public int OfflineValue
        {
            get { return _offlineValue; }
            set { _offlineValue = value; }
        }
        private int _offlineValue;

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("PositionID")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public long PositionID
        {
            get { return _positionID; }
            set { _positionID = value; }
        }
        private long _positionID;

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("Comment")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public string Comment
        {
            // The getter maps a null field to an empty string, so readers never see null, even
            // after null was assigned.
            get { return _comment ?? string.Empty; }
            set { _comment = value; }
        }
        private string _comment;

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("ReadWriteFlags")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public int ReadWriteFlags {
            get { return _readWriteFlags; }
            set { _readWriteFlags = value; }
        }
        private int _readWriteFlags;

        /// <summary>
        /// Type always reads as param and the setter discards its value. A stored SpecialType of
        /// any other kind therefore still comes back as param. The property is marked ignorable,
        /// with a stored default of param.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("SpecialType")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageIgnorable]
        [StorageDefaultValue(SpecialListParameterType.param)]
        public SpecialListParameterType Type { get { return SpecialListParameterType.param; } set {/*intentionally left blank*/ } }

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("Address")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public int Address
        {
            get { return _address; }
            set { _address = value; }
        }
        private int _address;

        /// <summary>
        /// UseCANopenMode and SubIndex carry a later storage version than most properties here.
        /// </summary>
        [StorageVersion("6.1.3.6")]
        [DefaultSerialization("UseCANopenMode")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public bool UseCANopenMode
        {
            get { return _useCANopenMode; }
            set
            {
                _useCANopenMode = value;
                // Any assignment sets the flag, even one to false. This lets callers tell an
                // assigned value apart from the untouched default of false.
                UseCANopenModeExplicitlySet = true;
            }
        }
        private bool _useCANopenMode;

        /// <summary>
        /// Carries no storage attributes, unlike the properties around it.
        /// </summary>
        public bool UseCANopenModeExplicitlySet { get; set; }

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("SetCode")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public int SetCode { get { return _setCode; } set { _setCode = value; } }
        /// <summary>
        /// A newly created item starts with set code 1 rather than 0.
        /// </summary>
        private int _setCode = 1;

        [StorageVersion("6.1.3.6")]
        [DefaultSerialization("SubIndex")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public byte SubIndex { get { return _subIndex; } set { _subIndex = value; } }
        private byte _subIndex;

        /// <summary>
        /// Marked Obsolete, but it keeps its storage attributes, so the value still takes part in
        /// storage and copying.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("ConfigId")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [Obsolete]
        public int ConfigId
        {
            get { return _configId; }
            set { _configId = value; }
        }
        private int _configId;

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("DeviceReference")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public int DeviceReference
        {
            get { return _deviceReference; }
            set { _deviceReference = value; }
        }
        private int _deviceReference;

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("DeviceComponent")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public int DeviceComponent {
            get { return _deviceComponent; }
            set { _deviceComponent = value; }
        }
        private int _deviceComponent;
    }
}
