// Stand-in of the host (IDE core) type IBuilderBitfieldType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A bit-field type of a description being built: its components.</summary>
    public interface IBuilderBitfieldType
    {
        IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName);
    }
}
