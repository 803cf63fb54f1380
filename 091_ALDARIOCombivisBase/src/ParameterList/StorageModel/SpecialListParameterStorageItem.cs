/*
 * Holds the stored data of a special parameter-list row whose kind is kept in Type. The delay and
 * empty-line view-model entries each wrap one instance and read and write these properties
 * directly.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace ALDARIO.Combivis.Base.ParameterList.StorageModel
{
    [TypeGuid("{015CE506-ECEE-43AE-9436-6CA6929FE72D}")]
    [StorageVersion("0.0.0.0")]
    public class SpecialListParameterStorageItem : GenericObject2
    {
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("SpecialType")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public SpecialListParameterType Type { get { return _type; } set { _type = value; } }
        private SpecialListParameterType _type;

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("UserDefinedName")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public string UserDefinedName { get { return _userDefinedName; } set { _userDefinedName = value; } }
        private string _userDefinedName;

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("PreparedValue")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public int OfflineValue { get { return _offlineValue; } set { _offlineValue = value; } }
        private int _offlineValue;

        /// <summary>
        /// DeviceComponent always reads 0 and ignores writes. It is marked ignorable, with a stored
        /// default of 0.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("DeviceComponent")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageIgnorable]
        [StorageDefaultValue(0)]
        public int DeviceComponent { get { return 0; } set {/*intentionally left blank*/ } }

        /// <summary>
        /// Gets/sets the PositionID of this item.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("PositionID")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public long PositionID { get { return _positionID; } set { _positionID = value; } }
        /// <summary>
        /// Starts at -1 until assigned. PelteVia's lookups by position never match it, since they
        /// require a positive id.
        /// </summary>
        private long _positionID = -1;

        /// <summary>
        /// Gets/sets the comment for this item.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("Comment")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public string Comment { get { return _comment; } set { _comment = value ?? string.Empty; } }
        /// <summary>
        /// Starts empty, and the setter maps null to empty, so Comment never returns null.
        /// </summary>
        private string _comment = string.Empty;

    }
}
