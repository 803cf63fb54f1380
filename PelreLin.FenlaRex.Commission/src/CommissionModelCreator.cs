// Written for this build: builds the data model of a commissioning object from its configuration entry.
using System;

namespace PelreLin.FenlaRex.Commission
{
    internal class CommissionModelCreator : ICommissionModelCreator
    {
        public ICommissionDataModel Create(int projectHandle, Guid objectGuid, CommissioningObjectConfiguration cfg)
        {
            if (cfg == null)
            {
                throw new ArgumentNullException(nameof(cfg));
            }
            var fbInfo = (IFunctionBlockInfo)cfg.FbInfo?.Clone();
            return cfg.ConnectorId >= 0
                ? new ComissionDataModel(projectHandle, objectGuid, cfg.ConnectorId, fbInfo, cfg.CloneParameters())
                : new ComissionDataModel(projectHandle, objectGuid, fbInfo, cfg.CloneParameters());
        }
    }
}
