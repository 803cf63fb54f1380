/*
 * Declares project id handling for device objects: existence and support checks, reading the id as
 * cipher text, setting and verifying it, and recognizing target devices by their identification.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    public interface IProjectIdService
    {
        IProjectIdService Create();
        bool IsExists(IDeviceObject deviceObj);
        bool GetProjectIdCipherText(IDeviceObject deviceObj, out string cipherText);
        bool IsSupported(IDeviceObject deviceObj);
        void SetProjectId(IDeviceObject devObj, string projectId);
        bool VerifyProjectId(IDeviceObject devObj, string currentProjectId);
        bool IsTargetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId);
    }
}
