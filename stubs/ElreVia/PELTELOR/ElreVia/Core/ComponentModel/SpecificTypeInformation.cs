// Stand-in of the host (IDE core) type SpecificTypeInformation: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    internal class SpecificTypeInformation : ISpecificTypeInformation
    {
        public SpecificTypeInformation(Guid typeGuid)
        {
            TypeGuid = typeGuid;
        }

        public Guid TypeGuid { get; }

        public Type Type
        {
            get { return ComponentManager.Singleton.GetPlugInType(TypeGuid, false); }
        }


        public TypeInformation TypeInformation
        {
            get { return ComponentManager.Singleton.PlugInCache.GetTypeInformation(TypeGuid); }
        }
    }
}
