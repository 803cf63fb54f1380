/*
 * Lists mechanism kinds: ball screw, round table and belt pulley, with values 0 to 2. Each member
 * has a description key looked up in the ControlLib resources.
 */
using PELTELOR.ElreVia.Core.Language;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public enum MechanismType
    {
        [LocalizedDescription("BALLSCREW", typeof(ControlLib.Resources))]
        BallScrew = 0,

        [LocalizedDescription("ROUNDTABLE", typeof(ControlLib.Resources))]
        RoundTable = 1,

        [LocalizedDescription("BELTPULLEY", typeof(ControlLib.Resources))]
        BeltPulley = 2
    }
}
