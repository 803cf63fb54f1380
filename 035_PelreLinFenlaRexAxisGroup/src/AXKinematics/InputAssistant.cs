/*
 * Input assistant for axis mapping whose ExcludeCurrentType reports true for any variable type in
 * the axis type filter list.
 */
#region using

using PelreLin.FenlaRex.AxisGroup.AxisGroupEditor;

#endregion

namespace PelreLin.FenlaRex.AxisGroup.AXKinematics
{
    public class InputAssistant : InputAssistantBase
    {
        public InputAssistant(int nProjHandle, System.Guid gdApp)
            : base(nProjHandle, gdApp)
        {
        }

        protected override bool ExcludeCurrentType(string variableType)
        {
            return Constants.AXIS_TYPE_FILTER_LIST.Contains(variableType);
        }
    }
}
