using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StorageService;
using _3S.Core;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// class for the DTM project data that contains auxiliary setup data related to the whole project
    /// </summary>
    [TypeGuid("{F49FFB83-5E01-49be-9687-9671D9C5A293}")]
    [StorageVersion("3.4.1.20")]
    public class DTMProjectDataProperty : GenericObject2, IDtmProjectDataProperty
    {
        /// <summary>
        /// The binary blob data of the project
        /// </summary>
        [DefaultSerialization("DtmProjectData")]
        [StorageVersion("3.4.1.20")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private byte[] _byProjectData;

        /// <summary>
        /// constructor for serialization
        /// </summary>
        public DTMProjectDataProperty()
        {
        }

        /// <summary>
        /// constructor for the DTM object properties
        /// </summary>
        /// <param name="byProjectData">The array containging the project auxiliary setup data</param>
        public DTMProjectDataProperty(byte[] byProjectData)
        {
            // The caller's array is kept by reference, so the caller should not reuse or modify it
            // after passing it in.
            _byProjectData = byProjectData;
        }

        #region Properties
        /// <summary>
        /// The binary blob data of the Dtm
        /// </summary>
        public byte[] ProjectData
        {
            get
            {
                return _byProjectData;
            }
            //Mandatory for generic Archiving
            set
            {
                _byProjectData = value;
            }
        }

        #endregion
    }
}
