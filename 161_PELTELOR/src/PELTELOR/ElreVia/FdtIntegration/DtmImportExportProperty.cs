/*
 * Stores one string of DTM import/export data as a storable object property. The string is passed
 * to the constructor or set through DtmImportExportData and is returned exactly as given, null
 * included.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using System;

    [StorageVersion("3.3.1.40-3.3.1.9999;3.4.0.0"), TypeGuid("{D3D1DA65-0E01-4fd9-AC7A-D97D066E0E23}")]
    public class DTMImportExportProperty : GenericObject2, IObjectProperty, IGenericObject, IArchivable, ICloneable, IComparable, IDtmImportExportProperty
    {
        /// <summary>
        /// These attributes leave this field out when the object is duplicated and name the
        /// serialization used to store it.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Ignore), StorageVersion("3.3.1.40-3.3.1.9999;3.4.0.0"), DefaultSerialization("DtmImportExportXml")]
        private string _stDtmImportExportData;

        public DTMImportExportProperty()
        {
        }

        public DTMImportExportProperty(string stDtmExportData)
        {
            this._stDtmImportExportData = stDtmExportData;
        }

        public string DtmImportExportData
        {
            get
            {
                return this._stDtmImportExportData;
            }
            set
            {
                this._stDtmImportExportData = value;
            }
        }
    }
}
