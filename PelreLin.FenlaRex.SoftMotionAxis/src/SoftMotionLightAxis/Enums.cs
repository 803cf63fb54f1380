// Written for this build: enums of 065's light axis and free encoder code that were not shipped: the motor types and
// encoder types of a velocity drive's motor page (the values its SDOs hold, this build's own numbering), whether a page
// supports a data source, and the drive and encoder parameters whose change reloads the free encoder page (ids of the
// axis connector, this build's own).
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    public enum MotorTypeEnumItems : uint
    {
        InductionMotor = 0,
        ACPMSynchronousMotor = 1,
        ACPMSynchronousMotorIPMType = 2,
        ACPermanentMagnetReluctanceSynchronousMotor = 3
    }

    public enum EncoderTypeEnumItems : uint
    {
        None = 0,
        ABPhasePulse = 1,
        PulseAndDirectionWithPhaseAError = 2,
        Tamagawa = 3
    }

    public enum DataSrcSupportState
    {
        NotSupported = 0,
        Supported = 1
    }
}

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder
{
    public enum MappingList : long
    {
        AX_DATA_DRIVE_MODE = 0x80000020L,
        DMC_DATA_ENCODER_TYPE = 0x80000021L,
        DMC_DATA_FEEDBACK_SELECTION = 0x80000022L,
        AX_DATA_MOTION_PROFILE_MODULO_RANGE = 0x80000023L,
        AX_DATA_MOTION_PROFILE_MODULO_TYPE = 0x80000024L
    }
}

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>The encoder types of a velocity/position drive's transmission page (the values of its encoder type SDO, this build's own numbering).</summary>
    public static class VelPosTransMechConfig
    {
        public enum VelPosEncoderType : uint
        {
            ABPhasePulse = 0,
            HEIDENHAIN = 1,
            Tamagawa = 2
        }
    }
}

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model.VelocityAxis
{
    /// <summary>The encoder selection of a velocity axis's motor page (the values of its encoder selection SDO, this build's own numbering).</summary>
    public enum EncoderTypeSelection : uint
    {
        MOTOR_ENCODER = 0,
        FULL_CLOSE_EXTERNAL_ENCODER = 1,
        PARTIAL_CLOSE_EXTERNAL_ENCODER = 2
    }
}
