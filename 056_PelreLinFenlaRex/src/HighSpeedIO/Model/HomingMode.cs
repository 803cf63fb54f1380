/*
 * Lists the selectable homing modes. Every member has an explicit value equal to its number and a
 * description key of the form MODEn, looked up in the ControlLib resources.
 */
using PELTELOR.ElreVia.Core.Language;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// Numbering starts at 1, so default(HomingMode), which is 0, matches no member; an
    /// uninitialized field holds that unnamed value.
    /// </summary>
    public enum HomingMode
    {
        [LocalizedDescription("MODE1", typeof(ControlLib.Resources))]
        Mode1 = 1,
        [LocalizedDescription("MODE2", typeof(ControlLib.Resources))]
        Mode2 = 2,
        [LocalizedDescription("MODE3", typeof(ControlLib.Resources))]
        Mode3 = 3,
        [LocalizedDescription("MODE4", typeof(ControlLib.Resources))]
        Mode4 = 4,
        [LocalizedDescription("MODE5", typeof(ControlLib.Resources))]
        Mode5 = 5,
        [LocalizedDescription("MODE6", typeof(ControlLib.Resources))]
        Mode6 = 6,
        [LocalizedDescription("MODE7", typeof(ControlLib.Resources))]
        Mode7 = 7,
        [LocalizedDescription("MODE8", typeof(ControlLib.Resources))]
        Mode8 = 8,
        [LocalizedDescription("MODE9", typeof(ControlLib.Resources))]
        Mode9 = 9,
        [LocalizedDescription("MODE10", typeof(ControlLib.Resources))]
        Mode10 = 10,
        [LocalizedDescription("MODE11", typeof(ControlLib.Resources))]
        Mode11 = 11,
        [LocalizedDescription("MODE12", typeof(ControlLib.Resources))]
        Mode12 = 12,
        [LocalizedDescription("MODE13", typeof(ControlLib.Resources))]
        Mode13 = 13,
        [LocalizedDescription("MODE14", typeof(ControlLib.Resources))]
        Mode14 = 14,
        /// <summary>
        /// Numbering jumps from 14 to 17: no member has value 15 or 16, so casting those integers
        /// produces a value Enum.IsDefined rejects.
        /// </summary>
        [LocalizedDescription("MODE17", typeof(ControlLib.Resources))]
        Mode17 = 17,
        [LocalizedDescription("MODE18", typeof(ControlLib.Resources))]
        Mode18 = 18,
        [LocalizedDescription("MODE19", typeof(ControlLib.Resources))]
        Mode19 = 19,
        [LocalizedDescription("MODE20", typeof(ControlLib.Resources))]
        Mode20 = 20,
        [LocalizedDescription("MODE21", typeof(ControlLib.Resources))]
        Mode21 = 21,
        [LocalizedDescription("MODE22", typeof(ControlLib.Resources))]
        Mode22 = 22,
        [LocalizedDescription("MODE23", typeof(ControlLib.Resources))]
        Mode23 = 23,
        [LocalizedDescription("MODE24", typeof(ControlLib.Resources))]
        Mode24 = 24,
        [LocalizedDescription("MODE25", typeof(ControlLib.Resources))]
        Mode25 = 25,
        [LocalizedDescription("MODE26", typeof(ControlLib.Resources))]
        Mode26 = 26,
        [LocalizedDescription("MODE27", typeof(ControlLib.Resources))]
        Mode27 = 27,
        [LocalizedDescription("MODE28", typeof(ControlLib.Resources))]
        Mode28 = 28,
        [LocalizedDescription("MODE29", typeof(ControlLib.Resources))]
        Mode29 = 29,
        [LocalizedDescription("MODE30", typeof(ControlLib.Resources))]
        Mode30 = 30,
        /// <summary>
        /// A second gap follows: after 30 the next member is 33, leaving 31 and 32 unnamed.
        /// </summary>
        [LocalizedDescription("MODE33", typeof(ControlLib.Resources))]
        Mode33 = 33,
        [LocalizedDescription("MODE34", typeof(ControlLib.Resources))]
        Mode34 = 34,
        /// <summary>
        /// Mode35 is the largest value; the enum has 31 members spread over 1 to 35.
        /// </summary>
        [LocalizedDescription("MODE35", typeof(ControlLib.Resources))]
        Mode35 = 35
    }
}
