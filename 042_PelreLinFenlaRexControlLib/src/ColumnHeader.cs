/*
 * Column header data for a list or grid; CanFilter decides whether
 * ConfigGridHeaderFilterVisibilityConverter shows the filter control, and ToString yields
 * DisplayName.
 */
namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Header info for list/grid
    /// </summary>
    public class ColumnHeader
    {
        public bool CanFilter { get; set; }
        public string DisplayName { get; set; }
        public string DisplayBindingPath { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
