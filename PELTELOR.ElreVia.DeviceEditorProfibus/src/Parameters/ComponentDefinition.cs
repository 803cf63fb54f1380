// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the definition of a component of its structured types).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>A component of a structure or bit-field type (or a type of the description itself): its name and type.</summary>
    internal class ComponentDefinition
    {
        public ComponentDefinition(string stName, string stType)
        {
            Name = stName;
            Type = stType;
        }

        public string Name { get; }

        public string Type { get; }
    }
}
