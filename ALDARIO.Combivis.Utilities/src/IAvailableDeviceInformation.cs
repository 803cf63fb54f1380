// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: a device of the project that a list can be assigned to.
namespace ALDARIO.Combivis.Utilities
{
    /// <summary>An ALDARIO device of the project with its configurations (part 086, ObjectAndDeviceTreeHelper.GetAvailableDevices).</summary>
    public interface IAvailableDeviceInformation
    {
        ushort DeviceReference { get; }

        int DeviceConfigID { get; }

        int OperatorConfigID { get; }

        string Name { get; }

        string TypeName { get; }
    }
}
