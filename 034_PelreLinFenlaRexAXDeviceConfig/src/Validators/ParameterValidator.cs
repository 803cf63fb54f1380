using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core.Interface;


namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{

    /// <summary>
    /// Base class, which validates a AX device.
    /// </summary>
    internal class ParameterValidator : DeviceValidator, IParameterValidator, IDeviceValidator
    {

        /// <summary>
        /// Device connector ID.
        /// </summary>
        public virtual int? ConnectorId { get; protected set; }

        /// <summary>
        /// Device parameter ID.
        /// </summary>
        public virtual long ParameterId { get; protected set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="devObj">Device object.</param>
        /// <param name="connectorId">Device connector ID.</param>
        /// <param name="parameterId">Device parameter ID.</param>
        public ParameterValidator(IDeviceObject16 devObj, int? connectorId, long parameterId) : base(devObj)
        {
            // A null connector makes GetTaskInterval in derived validators fail early, so no
            // interval comparison happens.
            ConnectorId = connectorId;
            ParameterId = parameterId;
        }


        /// <summary>
        /// Check if the device is has set the specified parameter.
        /// </summary>
        /// <param name="result">Validation result.</param>
        /// <returns>True, if the parameter exist.</returns>
        public override bool Validate(IValidationResult result)
        {
            // Only checks presence of the parameter; the value itself is not inspected here.
            return IsParameterExist();
        }

        /// <summary>
        /// Check if the device is has set the specified parameter.
        /// </summary>
        /// <returns>True, if the parameter exist.</returns>
        protected bool IsParameterExist()
        {
            string value;
            // The read value is discarded; only the success flag of the lookup matters.
            return APEnvironment.DataElementHelper.GetValue(DeviceObj, ConnectorId, ParameterId, null, out value);
        }

        /// <summary>
        /// Gets the device's parameter value.
        /// </summary>
        /// <param name="devObj">Device object.</param>
        /// <param name="value">Parameter's value.</param>
        /// <returns>True, if the parameter exist.</returns>
        protected bool GetParameterValue(IDeviceObject16 devObj, out string value)
        {
            // Callers get an empty string rather than null when the device is null.
            value = string.Empty;
            if (devObj == null)
            {
                return false;
            }

            // The helper may overwrite value even when it reports failure, so callers should rely
            // on the return flag only.
            if (!APEnvironment.DataElementHelper.GetValue(devObj, ConnectorId, ParameterId, null, out value))
            {
                return false;
            }
            return true;
        }
    }
}
