// Stand-in of the host (IDE core) type IPlcLogicObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    /// <summary>The PLC logic object of a device, parent of its applications. (Members are added as parts need them.)</summary>
    public interface IPlcLogicObject : IObject
    {
    }
}
