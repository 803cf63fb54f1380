// Stand-in of the host (IDE core) type IApplicationObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>An application object (below a PLC logic). (Members are added as parts need them.)</summary>
    public interface IApplicationObject : IObject
    {
    }
}
