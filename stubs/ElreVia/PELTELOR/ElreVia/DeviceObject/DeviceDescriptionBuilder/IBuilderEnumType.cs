// Stand-in of the host (IDE core) type IBuilderEnumType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>An enumeration type of a description being built: its values.</summary>
    public interface IBuilderEnumType
    {
        IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName);
    }
}
