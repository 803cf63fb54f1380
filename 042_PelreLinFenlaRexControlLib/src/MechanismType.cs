namespace PelreLin.FenlaRex.ControlLib
{
    public enum MechanismType
    {
        [LocalizedDescription("BALLSCREW", typeof(Resources))]
        BallScrew = 0,
        [LocalizedDescription("ROUNDTABLE", typeof(Resources))]
        RoundTable = 1,
        [LocalizedDescription("BELTPULLEY", typeof(Resources))]
        BeltPulley = 2,
        /// <summary>
        /// The value 3 is not assigned. LinearMotor is not offered in TransMechBasicVM's list.
        /// </summary>
        [LocalizedDescription("LINEARMOTOR", typeof(Resources))]
        LinearMotor = 4,
        // Named by 065's axis pages for drives with their own scaling (another version of this enum): no mechanism, a rotary
        // and a linear mechanism. Added for this build with values of their own.
        NoMechanism = 5,
        Rotary = 6,
        Linear = 7,
    }//enum MechanismType
}//namespace PelreLin.FenlaRex.ControlLib
