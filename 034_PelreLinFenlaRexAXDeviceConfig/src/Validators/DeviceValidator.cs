using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core.Interface;


namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{

    /// <summary>
    /// Base class, which validates a AX device.
    /// </summary>
    internal class DeviceValidator : IDeviceValidator
    {

        /// <summary>
        /// Device object.
        /// </summary>
        public IDeviceObject16 DeviceObj { get; protected set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="devObj">Device object.</param>
        public DeviceValidator(IDeviceObject16 devObj)
        {
            // May be null; subclasses check DeviceObj before reading parameters.
            DeviceObj = devObj;
        }


        /// <summary>
        /// Validates the device.
        /// </summary>
        /// <param name="result">Validation result.</param>
        /// <returns>True, if no errors or warnings.</returns>
        public virtual bool Validate(IValidationResult result)
        {
            // The base device check never adds messages and always passes.
            return true;
        }
    }
}
