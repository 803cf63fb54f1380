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
    }//enum MechanismType
}//namespace PelreLin.FenlaRex.ControlLib
