// Missing vendor code (ALDARIO.ParameterModel), written for parts 081 and 115: one parameter of a device.
namespace ALDARIO.ParameterModel
{
    /// <summary>
    /// One parameter of a device of the parameter model. The scope (part 081) and the PD mapping
    /// wizard (part 115) only hand it on; they use no member of it.
    /// </summary>
    public interface IKEBDeviceParameter
    {
    }
}
