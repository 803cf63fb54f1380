/*
 * Topology table that creates an FdtProjectTopologyRecord2 for each added ID and matches records
 * by NodeID, using the list handling of FdtAbstractTable2.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using System;
    using OEMFDTContainer.Runtime.Callbacks;

    internal class FdtTopologyTable2 : FdtAbstractTable2<ITopologyRecord2>, ITopologyTable2
    {
        internal FdtTopologyTable2(int nProjectHandle)
            : base(nProjectHandle)
        {
        }

        protected override ITopologyRecord2 CreateT(string id, int nProjectHandle, Guid objectGuid)
        {
            return new FdtProjectTopologyRecord2(id, nProjectHandle, objectGuid);
        }

        protected override string GetId(ITopologyRecord2 obj)
        {
            return obj.NodeID;
        }
    }
}
