// Stand-in of the host (IDE core) type StructureType: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A structure data type added to a device's type list: its components in the order added.</summary>
    public class StructureType : ITypeStructureUnion
    {
        public StructureType(string stNamespace, string stName)
        {
            Namespace = stNamespace;
            Name = stName;
        }

        public string Namespace { get; }

        public string Name { get; }

        /// <summary>The components: identifier, type, default value.</summary>
        public IList<string[]> Components { get; } = new List<string[]>();

        public void AddComponent(string stIdentifier, string stType, IStringRef comment, string stDefault)
        {
            Components.Add(new[] { stIdentifier, stType, stDefault });
        }
    }
}
