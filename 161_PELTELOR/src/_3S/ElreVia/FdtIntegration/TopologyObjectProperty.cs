using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StorageService;
using _3S.Core;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// class for the DTM object sores the engineeringData stored in the FdtIntegration Manager in teh topology
    /// </summary>
    [TypeGuid("{D73E7B0B-6978-4776-AE28-DF225708B721}")]
    [StorageVersion("3.3.0.0")]
    public class TopologyObjectProperty : GenericObject2, IEngineeringDataObjectProperty
    {
        /// <summary>
        /// ID of the Dtm
        /// </summary>
        [DefaultSerialization("DtmId")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private string _stDtmId;

        /// <summary>
        /// representation of the Dtm as a bytearray
        /// </summary>
        [DefaultSerialization("EngineeringData")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private byte[] _engineeringData;

        /// <summary>
        /// constructor for serialization
        /// </summary>
        public TopologyObjectProperty()
        {
        }

        /// <summary>
        /// constructor for the DTM object properties
        /// </summary>
        /// <param name="stDtmId">ID of the Dtm</param>
        /// <param name="engineeringData">representation of the Dtm as a bytearray</param>
        public TopologyObjectProperty(string stDtmId, byte[] engineeringData)
        {
            // The DTM ID has no setter, so it can only be set here or restored into the serialized
            // field.
            _stDtmId = stDtmId;
            // The array is kept by reference, not copied, so the caller's later changes show up
            // here.
            _engineeringData = engineeringData;
        }

        #region Methods
        /// <summary>
        /// The ID of the Dtm
        /// </summary>
        public string DtmId
        {
            get
            {
                return _stDtmId;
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
        #endregion
    }
}
