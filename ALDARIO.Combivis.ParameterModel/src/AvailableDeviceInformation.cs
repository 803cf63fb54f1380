// Missing vendor code (ALDARIO.Combivis.ParameterModel), written for part 086: a device of the project that a list can be assigned to.
using ALDARIO.Combivis.Utilities;

namespace ALDARIO.Combivis.ParameterModel
{
    /// <summary>An ALDARIO device of the project with its configurations and its name; shown by its name.</summary>
    public class AvailableDeviceInformation : IAvailableDeviceInformation
    {
        public AvailableDeviceInformation(ushort deviceReference, int deviceConfigID, int operatorConfigID, string name, string typeName)
        {
            DeviceReference = deviceReference;
            DeviceConfigID = deviceConfigID;
            OperatorConfigID = operatorConfigID;
            Name = name;
            TypeName = typeName;
        }

        public ushort DeviceReference { get; }

        public int DeviceConfigID { get; }

        public int OperatorConfigID { get; }

        public string Name { get; }

        public string TypeName { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
