// Stand-in of the host (IDE core) type IBuilderAddCustomType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A builder node that takes custom XML. (Members are added as callers need them.)</summary>
    public interface IBuilderAddCustomType
    {
    }
}
