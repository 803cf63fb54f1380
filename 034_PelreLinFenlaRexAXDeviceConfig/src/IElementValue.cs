/*
 * Describes the shape of a parameter value: enumeration and range flags, base type, enumeration
 * items, and string min, max and default.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IElementValue
    {
        bool IsEnumeration { get; }

        bool IsRangeType { get; }

        string BaseType { get; }

        IEnumerationValue EnumerationValue { get; }

        string Max { get; }

        string Min { get; }

        string DefaultValue { get; }
    }
}
