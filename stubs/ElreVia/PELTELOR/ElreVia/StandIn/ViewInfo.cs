// Stand-in of the host (IDE core): what the stand-in frame knows of a view it opened (factory, instance name; every view is in the document area).
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    internal class ViewInfo : IViewInfo2
    {
        public ViewInfo(Guid factoryGuid, string instanceData)
        {
            FactoryGuid = factoryGuid;
            InstanceData = instanceData;
        }

        public Guid FactoryGuid { get; }

        public string InstanceData { get; }

        public DockSituation DockSituation => DockSituation.Document;
    }
}
