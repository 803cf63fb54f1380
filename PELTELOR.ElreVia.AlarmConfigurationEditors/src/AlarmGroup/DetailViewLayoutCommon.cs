// Written for this build: part of 116's own code that was not shipped: the measures the layouts of the alarm group's detail views share.
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.DetailViews
{
    /// <summary>
    /// A detail view is laid out as: the label, an expression, the operator, the value to compare with (and a second
    /// line below the first expression); the two expressions share the width the label and the operator leave.
    /// </summary>
    internal static class DetailViewLayoutCommon
    {
        internal const int LabelWidth = 100;
        internal const int FillerWidth = 5;
        internal const int ComboboxWidth = 60;
        internal const int TextboxHeight = 21;

        /// <summary>The width left for the expressions in a view of the width.</summary>
        internal static int GetAvailableWidth(int nViewWidth)
        {
            return System.Math.Max(0, nViewWidth - LabelWidth - ComboboxWidth - 3 * FillerWidth);
        }

        /// <summary>The width of each of the two expressions.</summary>
        internal static int GetDigitalViewTextBoxWidth(int nAvailableWidth)
        {
            return nAvailableWidth / 2;
        }
    }
}
