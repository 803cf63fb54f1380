// Stand-in of the host (IDE core) type IExplicitConProperty: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The property of an explicit connector object (a connector shown as an object of its own).</summary>
    public interface IExplicitConProperty : IObjectProperty
    {
        int ModuleType { get; }
    }
}
