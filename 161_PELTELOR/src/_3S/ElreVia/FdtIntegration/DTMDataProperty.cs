using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StorageService;
using _3S.Core;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// class for the DTM data that contains all the settings as well as position and communication parameters
    /// </summary>
    [TypeGuid("{542EAF68-FCC7-4858-9204-08C61052CA44}")]
    [StorageVersion("3.4.1.20")]
    public class DTMDataProperty : GenericObject2, IDtmDataProperty
    {
        /// <summary>
        /// The binary blob data of the Dtm
        /// </summary>
        [DefaultSerialization("DtmData")]
        [StorageVersion("3.4.1.20")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private byte[] _byDtmData;

        /// <summary>
        /// constructor for serialization
        /// </summary>
        public DTMDataProperty()
        {
        }

        /// <summary>
        /// constructor for the DTM object properties
        /// </summary>
        /// <param name="byDtmData">The array containging the DTM configuration data</param>
        public DTMDataProperty(byte[] byDtmData)
        {
            // The caller's array is kept by reference; duplication keeps the same reference too.
            _byDtmData = byDtmData;
        }

        #region Properties
        /// <summary>
        /// The binary blob data of the Dtm
        /// </summary>
        public byte[] DtmData
        {
            get
            {
                return _byDtmData;
            }
            //Mandatory for generic Archiving
            set
            {
                _byDtmData = value;
            }
        }
        #endregion
    }
}
