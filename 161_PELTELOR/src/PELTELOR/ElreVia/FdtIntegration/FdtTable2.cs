/*
 * DTM table that creates an FdtRecord2 for each added ID and matches records by DTMID; RemoveDTM
 * removes every record with that ID.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using System;
    using OEMFDTContainer.Runtime.Callbacks;

    internal class FdtTable2 : FdtAbstractTable2<IDTMRecord2>, IDTMTable2
    {
        internal FdtTable2(int nProjectHandle)
            : base(nProjectHandle)
        {
        }

        /// <summary>
        /// The record receives the project handle and GUID taken from the resolved object stub.
        /// </summary>
        protected override IDTMRecord2 CreateT(string id, int nProjectHandle, Guid objectGuid)
        {
            return new FdtRecord2(id, nProjectHandle, objectGuid);
        }

        protected override string GetId(IDTMRecord2 obj)
        {
            return obj.DTMID;
        }

        #region Implementation of IDTMTable2
        public void RemoveDTM(string dtmID)
        {
            Remove(dtmID);
        }

        #endregion
    }
}
