// Stand-in of the host (IDE core) type IBuilderValueType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A default value made by the device description builder: one value, or values of named elements.</summary>
    public interface IBuilderValueType
    {
        void SetDefaultValue(string stValue);

        void AddElementValue(string stName, string stValue);

        void AddElementValue(string stName, IBuilderValueType valueType);
    }
}
