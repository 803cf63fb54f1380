// Missing vendor code (ALDARIO.Combivis.Base.DeviceEditor), written for part 149: the editor of an ALDARIO device.
namespace ALDARIO.Combivis.Base.DeviceEditor
{
    /// <summary>
    /// The editor of an ALDARIO device that provides its pages (e.g. the start-up sequence frame);
    /// no part of this build calls a member of it.
    /// </summary>
    public interface IKEBDeviceEditor
    {
    }
}
