// Stand-in of the host (IDE core) type AnyTypeInformation: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>What the component model injects for InjectAnyTypeInformation: the loaded plug-in types by guid.</summary>
    internal class AnyTypeInformation : IAnyTypeInformation
    {
        public Type GetType(Guid typeGuid)
        {
            return ComponentManager.Singleton.GetPlugInType(typeGuid, true);
        }

        public Type TryGetType(Guid typeGuid)
        {
            return ComponentManager.Singleton.GetPlugInType(typeGuid, false);
        }

        /// <summary>The stand-in's components are the loaded assemblies: the type's assembly owns it.</summary>
        public TypeInformation GetTypeInformation(Guid typeGuid)
        {
            return new TypeInformation(GetType(typeGuid).Assembly);
        }
    }
}
