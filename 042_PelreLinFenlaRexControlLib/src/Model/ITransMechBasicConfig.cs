/*
 * The model behind TransMechBasicVM. It holds the scaling incs as text, the scaling units as both
 * an int and a double, two motor-turn and gear-output pairs and a numerator and denominator ratio.
 * It also holds the mechanism, the motor type and the linear encoder setting with its unit.
 * IsValid judges a proposed incs count. LoadConfiguration reloads the values, and
 * OnTransMechChanged reports changes.
 */
namespace PelreLin.FenlaRex.ControlLib.Model
{
    public interface ITransMechBasicConfig
    {
        bool IsScalingIncsReadOnly { get; }
        string ScalingIncs { get; set; }
        string ScalingIncsTooltip { get; }
        int ScalingUnits { get; set; }
        double FloatingScalingUnits { get; set; }
        string ScalingUnitsTooltip { get; }

        /// <summary>
        /// MotorTurns1 and GearOutput2 are read-only, so the view model edits only MotorTurns2 and
        /// GearOutput1.
        /// </summary>
        uint MotorTurns1 { get; }
        int MotorTurns2 { get; set; }
        string MotorTurns2Tooltip { get; }
        int GearOutput1 { get; set; }
        uint GearOutput2 { get; }
        string GearOutput1Tooltip { get; }

        long RatioTechUnitsNum { get; set; }
        ulong RatioTechUnitsDenom { get; set; }

        MechanismType MechanismType { get; set; }
        SMMotorType MotorType { get; set; }

        int LinearEncoderMPP { get; set; }
        MovementDistanceUnit LinearMovementUnit { get; set; }

        /// <summary>
        /// reload the configuration of the specific transmission Mechanism.
        /// </summary>
        void LoadConfiguration();

        /// <summary>
        /// Whether scaling incs is valid
        /// </summary>
        /// <param name="scalingIncs"></param>
        /// <returns></returns>
        bool IsValid(int scalingIncs);

        event TransMechChangedEventHandler OnTransMechChanged;
    }
}
