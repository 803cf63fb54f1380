/*
 * Defines three ordered check states: Unchecked (0), Indeterminated (1) and Checked (2).
 */
namespace PELTELOR.ElreVia.TestTableObject
{
    internal enum CheckState
    {
        Unchecked = 0,
        Indeterminated = 1,
        Checked = 2
    }
}
