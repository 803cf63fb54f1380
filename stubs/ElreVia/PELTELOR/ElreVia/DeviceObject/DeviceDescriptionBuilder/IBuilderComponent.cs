// Stand-in of the host (IDE core) type IBuilderComponent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A component of a structure or bit-field type being built.</summary>
    public interface IBuilderComponent
    {
        void SetDescription(IBuilderStringRef description);
    }
}
