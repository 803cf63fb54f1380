// Stand-in of the host (IDE core) type PlcLogicObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's PLC logic object: the child of a controller's device object that holds its applications (made by
    /// <see cref="PlcLogicObjectFactory"/> when a device's description names it). The parts find it by its interface or
    /// its type's name (063); no part names its type guid, so the stand-in's is its own.
    /// </summary>
    [TypeGuid("{9C2F6B18-4D7E-4A35-B0E9-7F1D3C5A8E62}")]
    public class PlcLogicObject : GenericObject2, IPlcLogicObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
