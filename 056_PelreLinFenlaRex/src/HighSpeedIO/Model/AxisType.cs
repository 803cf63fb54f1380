/*
 * Chooses a rotary or linear axis, with values 0 and 1; each member's description key is looked up
 * in the ControlLib resources.
 */
using PELTELOR.ElreVia.Core.Language;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public enum AxisType
    {
        [LocalizedDescription("AXIS_GENERAL_SETTING_ROTARY_AXIS", typeof (ControlLib.Resources))]
        RotaryAxis = 0,

        [LocalizedDescription("AXIS_GENERAL_SETTING_LINEAR_AXIS", typeof (ControlLib.Resources))]
        LinearAxis = 1
    }
}
