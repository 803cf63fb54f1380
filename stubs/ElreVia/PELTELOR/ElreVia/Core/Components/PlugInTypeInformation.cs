// Stand-in of the host (IDE core) type PlugInTypeInformation: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>One component type of a plug-in: its type guid and the full names of the interfaces it implements.</summary>
    public class PlugInTypeInformation
    {
        internal PlugInTypeInformation(Guid typeGuid, Type type)
        {
            TypeGuid = typeGuid;
            Type[] interfaces;
            try
            {
                interfaces = type.GetInterfaces();
            }
            catch (TypeLoadException)
            {
                interfaces = new Type[0];
            }
            ItfTypesFast = interfaces.Select(i => i.FullName).ToArray();
        }

        public Guid TypeGuid { get; }

        public string[] ItfTypesFast { get; }
    }
}
