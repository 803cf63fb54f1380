// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 056: what a configuration item
// reads and writes of its device parameter (the members its callers use; the enumeration members for 058).
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Access to one parameter of a device object: value, range, description, visible name and access rights.
    /// </summary>
    public interface IParameterProvider
    {
        /// <summary>
        /// Text naming the configuration item (e.g. its property path).
        /// </summary>
        string ConfigItemPath { get; }

        /// <summary>The id of the parameter in the device's (or connector's) parameter set.</summary>
        long ParameterId { get; }

        bool IsDeviceObjectPresent { get; }

        ConfigurableComponentStatus GetValue(out string value);

        ConfigurableComponentStatus SetValue(string value);

        ConfigurableComponentStatus GetRange(out string[] range);

        ConfigurableComponentStatus GetDescription(out string description);

        ConfigurableComponentStatus GetVisibleName(out string visibleName);

        ConfigurableComponentStatus GetAccessRight(bool bOnline, out AccessRight access);

        ConfigurableComponentStatus SetAccessRight(bool bOnline, AccessRight access);

        /// <summary>The parameter as an enumeration (null when it is none); 058's EnumerationComponent reads its values.</summary>
        IEnumerationDataElement GetParamEnumDataElement();

        /// <summary>The values of the enumeration parameter (null when it is none).</summary>
        IEnumerationValue[] GetParameterEnumArray();
    }
}
