// Stand-in of the host (IDE core) type PropertyAccessorObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's get or set accessor of a property, created by its type guid: an implementation that its creator sets.</summary>
    [TypeGuid("{792f2eb6-721e-4e64-ba20-bc98351056db}")]
    public class PropertyAccessorObject : IPropertyAccessorObject
    {
        public IMetaObject MetaObject { get; set; }

        public IObject Implementation { get; set; }

        public bool IsGetAccessor { get; set; }
    }
}
