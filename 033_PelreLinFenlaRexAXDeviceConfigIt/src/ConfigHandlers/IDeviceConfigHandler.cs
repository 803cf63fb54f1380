using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
      /// <summary>
    /// To execute a config operation:
    /// validation: check the map and the source device
    /// process: execute the operation
    /// </summary>
    public interface IDeviceConfigHandler
    {
        /// <summary>
        /// Key used by IConfigHandlerFactory to find this handler.
        /// </summary>
        string OperationType { get; }
        /// <summary>
        /// Runs the operation on the device within the given project.
        /// </summary>
        void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op);
        /// <summary>
        /// Reports findings into result rather than throwing.
        /// </summary>
        void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result);
    }

}
