// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the definition of a value of its enumeration types).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>A value of an enumeration type: its base type and value.</summary>
    internal class EnumValueDefinition
    {
        public EnumValueDefinition(string stType, string stValue)
        {
            Type = stType;
            Value = stValue;
        }

        public string Type { get; }

        public string Value { get; }
    }
}
