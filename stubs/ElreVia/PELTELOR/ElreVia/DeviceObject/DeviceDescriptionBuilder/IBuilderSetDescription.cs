// Stand-in of the host (IDE core) type IBuilderSetDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A builder node that takes a description. (Members are added as callers need them.)</summary>
    public interface IBuilderSetDescription
    {
    }
}
