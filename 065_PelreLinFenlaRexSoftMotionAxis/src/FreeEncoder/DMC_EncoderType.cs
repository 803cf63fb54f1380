using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder
{
    /// <summary>
    /// parameter ids and device matching for the encoder device type
    /// </summary>
    public class DMC_EncoderType
    {
        /// <summary>
        /// encoder movement type
        /// </summary>
        public const long MOVEMENT_TYPE_ID = 1060;

        /// <summary>
        /// encoder movement modulo
        /// </summary>
        public const long MODULO_ID = 1061;

        /// <summary>
        /// encoder movement mutlipleturns
        /// </summary>
        public const long MULTIPLE_TURNS_ID = 0x80000000;

        /// <summary>
        /// encoder movement singleturn
        /// </summary>
        public const long SINGLE_TURN_ID = 0x80000001;

        /// <summary>
        /// Scalling output increse 1
        /// </summary>
        public const long SCALING_GEAR_OUTPUT1 = 5003;

        /// <summary>
        /// Scalling output increse 2
        /// </summary>
        public const long SCALING_GEAR_OUTPUT2 = 5004;

        /// <summary>
        /// Scalling input increse 1
        /// </summary>
        public const long SCALING_MOTOR_TURNS1 = 5001;

        /// <summary>
        /// Scalling input increse 2
        /// </summary>
        public const long SCALING_MOTOR_TURNS2 = 5002;

        /// <summary>
        /// DataSource type
        /// </summary>
        public const long DATA_SOURCE_PARAMETER_ID = 0x80000003;

        /// <summary>
        /// Parameter name string for the first gear output scaling value; the spelling "Ouput" is
        /// part of the name as used and must be kept as written.
        /// </summary>
        public const string PARAMETER_NAME_SCALING_GEAR_OUTPUT1 = "ScalingGearOuput1";

        /// <summary>
        /// Parameter name string for the second gear output scaling value; keep the spelling as
        /// written.
        /// </summary>
        public const string PARAMETER_NAME_SCALING_GEAR_OUTPUT2 = "ScalingGearOuput2";

        /// <summary>
        /// Type name string for a signed 32-bit integer in the standard type namespace.
        /// </summary>
        public const string DINT_TYPE = "std:DINT";

        /// <summary>
        /// check whether selected device is matched
        /// </summary>
        /// <param name="deviceObject">IDeviceObject instance</param>
        /// <returns></returns>
        public static bool Match(IDeviceObject deviceObject)
        {
            // The cast yields null when the device object does not implement IDeviceObject5, and
            // that null is passed on to IsMatchedDevice.
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.DMC_ENCODER);
        }

        /// <summary>
        /// Match for given device id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool Match(IDeviceIdentification id)
        {
            // Matches by identification alone, so it can be used before a device object exists, as
            // the validator's GetMatch does.
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DMC_ENCODER);
        }
    }
}
