// Stand-in of the host (IDE core) type IBuilderStructType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A structure type of a description being built: its components.</summary>
    public interface IBuilderStructType
    {
        IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName);
    }
}
