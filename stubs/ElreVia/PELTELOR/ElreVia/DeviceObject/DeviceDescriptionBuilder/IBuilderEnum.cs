// Stand-in of the host (IDE core) type IBuilderEnum: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A value of an enumeration type being built. (Members are added as callers need them.)</summary>
    public interface IBuilderEnum
    {
    }
}
