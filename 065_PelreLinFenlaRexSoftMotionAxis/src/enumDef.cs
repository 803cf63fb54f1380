/*
 * Defines enumerations shared by the axis settings: encoder input kinds, a full encoder type list
 * with two reduced lists, motor kinds, two homing mode sets, position-lag reactions and output
 * modes. The homing and position-lag members carry LocalizedDescription attributes that pair each
 * member with a resource key and a resource type. Related enums use the same numbers for the
 * members they have in common, so a cast by value maps one to the other.
 */
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    /// <summary>
    /// Explicit values 0 to 5, with None as 0.
    /// </summary>
    public enum EncoderInputTypeEnumItems
    {
        None = 0,
        FWDAleadsB = 1,
        FWDBleadsA = 2,
        APSBFWDBREV = 3,
        APSBREVBFWD = 4,
        SinglePhaseInput = 5
    }

    /// <summary>
    /// Reuses the full list's number: PulseInput is 5 in both enums, so casting one to the other by
    /// value keeps it.
    /// </summary>
    public enum EncoderTypeSelectionItemsMS300
    {
        None = 0,
        PulseInput = 5
    }

    /// <summary>
    /// Full list, numbered 0 to 8; the MS300 and MH300 lists keep these numbers for the members
    /// they share.
    /// </summary>
    public enum EncoderTypeSelectionsEnumItems
    {
        None = 0,
        ABZPulse = 1,
        ABZPulseDelta = 2,
        Resolver = 3,
        ABZUVWPulse = 4,
        PulseInput = 5,
        SinCosabsolue = 6,
        SinCosrelative = 7,
        Tamagawa = 8
    }

    /// <summary>
    /// Keeps the full-list numbers, so 2 and 4 have no member here; casting such a value yields an
    /// unnamed enum value.
    /// </summary>
    public enum EncoderTypeSelectionsItemsMH300
    {
        None = 0,
        ABZPulse = 1,
        Resolver = 3,
        PulseInput = 5
    }

    /// <summary>
    /// Only IM is numbered; the rest follow implicitly as SPM 1, IPM 2 and SynRM 3, so inserting a
    /// member shifts every later value.
    /// </summary>
    public enum MotorSelection
    {
        /// <summary>
        /// Induct
        /// </summary>
        IM = 0,
        /// <summary>
        /// Surface Permanent Magnet Motor
        /// </summary>
        SPM,
        /// <summary>
        /// Interior Permanent Magnet Motor
        /// </summary>
        IPM,
        SynRM
    }

    /// <summary>
    /// Has no 0 member, so default(ExHomingMode) is unnamed; the negative modes -4 to -1 have no
    /// counterpart in HomingMode.
    /// </summary>
    public enum ExHomingMode
    {
        /// <summary>
        /// Negative modes use keys spelled like the member, while positive modes use upper-case
        /// MODE keys.
        /// </summary>
        [LocalizedDescription("ModeNegative4", typeof(ControlLib.Resources))]
        ModeNegative4 = -4,

        [LocalizedDescription("ModeNegative3", typeof(ControlLib.Resources))]
        ModeNegative3 = -3,

        [LocalizedDescription("ModeNegative2", typeof(ControlLib.Resources))]
        ModeNegative2 = -2,

        [LocalizedDescription("ModeNegative1", typeof(ControlLib.Resources))]
        ModeNegative1 = -1,

        /// <summary>
        /// Mode1 = 1 starts implicit numbering, giving Mode2 to Mode14 the values 2 to 14.
        /// </summary>
        [LocalizedDescription("MODE1", typeof(ControlLib.Resources))]
        Mode1 = 1,

        [LocalizedDescription("MODE2", typeof(ControlLib.Resources))]
        Mode2,

        [LocalizedDescription("MODE3", typeof(ControlLib.Resources))]
        Mode3,

        [LocalizedDescription("MODE4", typeof(ControlLib.Resources))]
        Mode4,

        [LocalizedDescription("MODE5", typeof(ControlLib.Resources))]
        Mode5,

        [LocalizedDescription("MODE6", typeof(ControlLib.Resources))]
        Mode6,

        [LocalizedDescription("MODE7", typeof(ControlLib.Resources))]
        Mode7,

        [LocalizedDescription("MODE8", typeof(ControlLib.Resources))]
        Mode8,

        [LocalizedDescription("MODE9", typeof(ControlLib.Resources))]
        Mode9,

        [LocalizedDescription("MODE10", typeof(ControlLib.Resources))]
        Mode10,

        [LocalizedDescription("MODE11", typeof(ControlLib.Resources))]
        Mode11,

        [LocalizedDescription("MODE12", typeof(ControlLib.Resources))]
        Mode12,

        [LocalizedDescription("MODE13", typeof(ControlLib.Resources))]
        Mode13,

        [LocalizedDescription("MODE14", typeof(ControlLib.Resources))]
        Mode14,

        /// <summary>
        /// 15 and 16 have no member; Mode17 = 17 restarts numbering, so Mode18 to Mode30 are 18 to
        /// 30.
        /// </summary>
        [LocalizedDescription("MODE17", typeof(ControlLib.Resources))]
        Mode17 = 17,

        [LocalizedDescription("MODE18", typeof(ControlLib.Resources))]
        Mode18,

        [LocalizedDescription("MODE19", typeof(ControlLib.Resources))]
        Mode19,

        [LocalizedDescription("MODE20", typeof(ControlLib.Resources))]
        Mode20,

        [LocalizedDescription("MODE21", typeof(ControlLib.Resources))]
        Mode21,

        [LocalizedDescription("MODE22", typeof(ControlLib.Resources))]
        Mode22,

        [LocalizedDescription("MODE23", typeof(ControlLib.Resources))]
        Mode23,

        [LocalizedDescription("MODE24", typeof(ControlLib.Resources))]
        Mode24,

        [LocalizedDescription("MODE25", typeof(ControlLib.Resources))]
        Mode25,

        [LocalizedDescription("MODE26", typeof(ControlLib.Resources))]
        Mode26,

        [LocalizedDescription("MODE27", typeof(ControlLib.Resources))]
        Mode27,

        [LocalizedDescription("MODE28", typeof(ControlLib.Resources))]
        Mode28,

        [LocalizedDescription("MODE29", typeof(ControlLib.Resources))]
        Mode29,

        [LocalizedDescription("MODE30", typeof(ControlLib.Resources))]
        Mode30,

        /// <summary>
        /// 31 and 32 are skipped; Mode33 to Mode35 are 33 to 35.
        /// </summary>
        [LocalizedDescription("MODE33", typeof(ControlLib.Resources))]
        Mode33 = 33,

        [LocalizedDescription("MODE34", typeof(ControlLib.Resources))]
        Mode34,

        [LocalizedDescription("MODE35", typeof(ControlLib.Resources))]
        Mode35
    }

    /// <summary>
    /// Positive modes carry the same values as in ExHomingMode, so they map between the two enums
    /// by number.
    /// </summary>
    public enum HomingMode
    {
        // Added for this build: "no homing mode" (the homing view model compares with it); the modes keep their values.
        Invalid = 0,

        /// <summary>
        /// Mode1 would already be 1 implicitly after Invalid; the explicit value keeps it fixed if
        /// Invalid changes.
        /// </summary>
        [LocalizedDescription("MODE1", typeof(ControlLib.Resources))]
        Mode1 = 1,

        [LocalizedDescription("MODE2", typeof(ControlLib.Resources))]
        Mode2,

        [LocalizedDescription("MODE3", typeof(ControlLib.Resources))]
        Mode3,

        [LocalizedDescription("MODE4", typeof(ControlLib.Resources))]
        Mode4,

        [LocalizedDescription("MODE5", typeof(ControlLib.Resources))]
        Mode5,

        [LocalizedDescription("MODE6", typeof(ControlLib.Resources))]
        Mode6,

        [LocalizedDescription("MODE7", typeof(ControlLib.Resources))]
        Mode7,

        [LocalizedDescription("MODE8", typeof(ControlLib.Resources))]
        Mode8,

        [LocalizedDescription("MODE9", typeof(ControlLib.Resources))]
        Mode9,

        [LocalizedDescription("MODE10", typeof(ControlLib.Resources))]
        Mode10,

        [LocalizedDescription("MODE11", typeof(ControlLib.Resources))]
        Mode11,

        [LocalizedDescription("MODE12", typeof(ControlLib.Resources))]
        Mode12,

        [LocalizedDescription("MODE13", typeof(ControlLib.Resources))]
        Mode13,

        [LocalizedDescription("MODE14", typeof(ControlLib.Resources))]
        Mode14,

        /// <summary>
        /// Same gaps as ExHomingMode: nothing at 15, 16, 31 or 32.
        /// </summary>
        [LocalizedDescription("MODE17", typeof(ControlLib.Resources))]
        Mode17 = 17,

        [LocalizedDescription("MODE18", typeof(ControlLib.Resources))]
        Mode18,

        [LocalizedDescription("MODE19", typeof(ControlLib.Resources))]
        Mode19,

        [LocalizedDescription("MODE20", typeof(ControlLib.Resources))]
        Mode20,

        [LocalizedDescription("MODE21", typeof(ControlLib.Resources))]
        Mode21,

        [LocalizedDescription("MODE22", typeof(ControlLib.Resources))]
        Mode22,

        [LocalizedDescription("MODE23", typeof(ControlLib.Resources))]
        Mode23,

        [LocalizedDescription("MODE24", typeof(ControlLib.Resources))]
        Mode24,

        [LocalizedDescription("MODE25", typeof(ControlLib.Resources))]
        Mode25,

        [LocalizedDescription("MODE26", typeof(ControlLib.Resources))]
        Mode26,

        [LocalizedDescription("MODE27", typeof(ControlLib.Resources))]
        Mode27,

        [LocalizedDescription("MODE28", typeof(ControlLib.Resources))]
        Mode28,

        [LocalizedDescription("MODE29", typeof(ControlLib.Resources))]
        Mode29,

        [LocalizedDescription("MODE30", typeof(ControlLib.Resources))]
        Mode30,

        [LocalizedDescription("MODE33", typeof(ControlLib.Resources))]
        Mode33 = 33,

        [LocalizedDescription("MODE34", typeof(ControlLib.Resources))]
        Mode34,

        [LocalizedDescription("MODE35", typeof(ControlLib.Resources))]
        Mode35
    }

    /// <summary>
    /// Reactions are numbered 0 to 3. The descriptions here name Resources without the ControlLib
    /// prefix that the homing enums use.
    /// </summary>
    public enum PositionLagType
    {
        [LocalizedDescription("DEACTIVATED", typeof(Resources))]
        Deactivated = 0x00,

        [LocalizedDescription("DISABLE_DRIVE", typeof(Resources))]
        DisableDrive = 0x01,

        [LocalizedDescription("DO_QUICKSTOP", typeof(Resources))]
        DoQuickstop = 0x02,

        [LocalizedDescription("STAY_ENABLED", typeof(Resources))]
        StayEnabled = 0x03,
    }

    /// <summary>
    /// Values 0 to 4; IModeConfig exposes this type through PoModeType.
    /// </summary>
    public enum OutputModeType
    {
        DQ = 0,
        AB = 1,
        UP_DN = 2,
        PLS_DIR = 3,
        DIR_PLS = 4
    }
}
