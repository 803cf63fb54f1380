/*
 * Concrete device record that gives FdtAbstractRecord2 the DTM attribute, data and
 * engineering-data parameter IDs and names. It stores engineering data as an FdtObjectProperty2
 * under GUID_DTMOBJECTPROPERTY_2. Because the created property is an FdtObjectProperty2,
 * SaveEngineeringData also attaches this record's instance data to it.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;
    using OEMFDTContainer.Runtime.Callbacks;

    internal class FdtRecord2 : FdtAbstractRecord2, IDTMRecord2, IDBRecord2
    {
        internal FdtRecord2(string stDtmId, int nProjectHandle, Guid objectGuid)
            : base(stDtmId, nProjectHandle, objectGuid)
        {
        }

        protected override string CustomAttributesString { get { return FdtConstants.PARAM_NAME_DTMATTRIBUTES; } }

        protected override string DTMDataString { get { return FdtConstants.PARAM_NAME_DTMDATA; } }

        protected override string EngineeringDataString { get { return FdtConstants.PARAM_NAME_DTMENGINEERINGDATA; } }

        protected override long CustomAttributesId { get { return FdtConstants.PARAM_ID_DTMATTRIBUTES; } }

        protected override long DTMDataId { get { return FdtConstants.PARAM_ID_DTMDATA; } }

        protected override long EngineeringDataId { get { return FdtConstants.PARAM_ID_DTMENGINEERINGDATA; } }

        protected override IObjectProperty CreateObjectProperty(string stID, byte[] engineeringData, string stProgID, Guid commDtmGuid, string stProjectID)
        { return new FdtObjectProperty2(stID, engineeringData, stProgID, commDtmGuid, stProjectID); }

        /// <summary>
        /// SaveEngineeringData reads the same GUID directly to find the existing property whose
        /// parent GUID and project ID it carries over.
        /// </summary>
        protected override Guid ObjectPropertyTypeGuid { get { return FdtConstants.GUID_DTMOBJECTPROPERTY_2; } }
    }
}
