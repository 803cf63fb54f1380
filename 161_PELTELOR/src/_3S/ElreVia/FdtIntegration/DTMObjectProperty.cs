using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StorageService;
using _3S.Core;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// class for the DTM GUID used by the Fdt node
    /// </summary>
    [TypeGuid("{B7C7D6F3-A0D8-4e48-9C35-222024BC1017}")]
    [StorageVersion("3.3.0.0")]
    public class DTMObjectProperty : GenericObject2, IDtmObjectProperty, IEngineeringDataObjectProperty
    {
        /// <summary>
        /// ID of the DTM
        /// </summary>
        [DefaultSerialization("DtmId")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private string _stDtmID;
        /// <summary>
        /// ID of a specific Programming Interface of the DTM
        /// </summary>
        [DefaultSerialization("ProgId")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private string _stProgID;
        /// <summary>
        /// ID of the project this DTM node belongs to
        /// </summary>
        [DefaultSerialization("ProjectId")]
        [StorageVersion("3.3.0.20")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        [StorageIgnorable()]
        private string _stProjectID;
        /// <summary>
        /// GUID of the Parent Dtm according to the Data Model
        /// </summary>
        [DefaultSerialization("ParentDtmGuid")]
        [StorageVersion("3.3.0.20")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        [StorageIgnorable()]
        private Guid _parentDtmGuid;
        /// <summary>
        /// The engineeringData of the corresponding DTM
        /// </summary>
        [DefaultSerialization("EngineeringData")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private byte[] _engineeringData;

        /// <summary>
        /// constructor for serialization
        /// </summary>
        public DTMObjectProperty()
        {
        }

        /// <summary>
        /// constructor for the DTM object properties
        /// </summary>
        /// <param name="stDtmID">ID of the Dtm of the DTM</param>
        /// <param name="engineeringData">engineeringdata of the dtm</param>
        /// <param name="stProgID">progId of the dtm</param>
        /// <param name="parentDtmGuid">the Guid of the ParentDtm</param>
        /// <param name="stProjectID">ID of the project this node belongs to</param>
        public DTMObjectProperty(string stDtmID, byte[] engineeringData, string stProgID, Guid parentDtmGuid, string stProjectID)
        {
            // The byte array is stored as given, not copied, so later changes by the caller show
            // up in the saved engineering data.
            _stDtmID = stDtmID;
            _stProgID = stProgID;
            // A Guid.Empty parent is kept as is; nothing here checks that the parent exists.
            _parentDtmGuid = parentDtmGuid;
            _stProjectID = stProjectID;
            _engineeringData = engineeringData;
        }

        #region Properties
        /// <summary>
        /// The ID of the DTM
        /// </summary>
        public string DtmID
        {
            get
            {
                return _stDtmID;
            }
            //Mandatory for generic Archiving
            set
            {
                _stDtmID = value;
            }
        }

        /// <summary>
        /// The engineeringData of the dtm
        /// </summary>
        public byte[] EngineeringData
        {
            get
            {
                return _engineeringData;
            }
            //Mandatory for generic Archiving
            set
            {
                _engineeringData = value;
            }
        }

        /// <summary>
        /// The ProgId of the dtm
        /// </summary>
        public string ProgID
        {
            get
            {
                return _stProgID;
            }
            //Mandatory for generic Archiving
            set
            {
                _stProgID = value;
            }
        }

        /// <summary>
        /// GUID of the Parent Dtm according to the Data Model
        /// </summary>
        public Guid ParentDtmGuid
        {
            get
            {
                return _parentDtmGuid;
            }
            // Unlike the other properties, this setter has no archiving note; the value is
            // restored through the serialized field.
            set
            {
                _parentDtmGuid = value;
            }
        }

        /// <summary>
        /// The ID of the project this DTM node belongs to
        /// </summary>
        public string ProjectID
        {
            get
            {
                return _stProjectID;
            }
            // The project ID may be null, for example when it came from an archive older than
            // 3.3.0.20.
            set
            {
                _stProjectID = value;
            }
        }
        #endregion
    }
}
