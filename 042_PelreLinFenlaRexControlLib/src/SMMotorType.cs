/*
 * The two motor kinds, DeltaSPM as 0 and LinearMotor as 1, each with a resource key.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    public enum SMMotorType
    {
        [LocalizedDescription("DELTA_SPM_DESCRIPTION", typeof(Resources))]
        DeltaSPM = 0, 
        [LocalizedDescription("LINEAR_MOTOR_DESCRIPTION", typeof(Resources))]
        LinearMotor = 1
    }//enum SMMotorType
}//namespace PelreLin.FenlaRex.ControlLib
