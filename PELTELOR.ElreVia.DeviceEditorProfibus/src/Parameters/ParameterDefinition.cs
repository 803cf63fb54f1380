// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the definition of a parameter of its devices).
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>A parameter of a PROFIBUS device's connector: its id, name and type (a standard type "std:..." or a bare name of the description's own types).</summary>
    internal class ParameterDefinition
    {
        public ParameterDefinition(long lId, string stName, string stType)
        {
            Id = lId;
            Name = stName;
            Type = stType;
        }

        public long Id { get; }

        public string Name { get; }

        public string Type { get; }
    }
}
