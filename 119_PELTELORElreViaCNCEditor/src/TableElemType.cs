/*
 * Fixed integer codes for each table element kind, from POS0 = 0 to EMPTY = 7.
 */
namespace PELTELOR.ElreVia.CNCEditor {
    /// <summary>Table element type.</summary>
    internal enum TableElemType : int {
        POS0 = 0,
        LIN = 1,
        ARC = 2,
        ELLIPSE = 3,
        SPLINE3 = 4,
        POS92 = 5,
        MFUN = 6,
        EMPTY = 7
    }
}
