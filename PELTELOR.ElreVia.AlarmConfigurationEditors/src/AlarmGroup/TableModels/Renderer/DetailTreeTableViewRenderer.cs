// Written for this build: part of 116's own code that was not shipped: the renderer of the details column.
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
    /// <summary>Shows the observation's details; the empty row shows the hint. Incomplete details are a problem.</summary>
    internal sealed class DetailTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
    {
        readonly string _stEmptyRowHint;

        internal DetailTreeTableViewRenderer(int iMinWidth, bool bDisabled, string stEmptyRowHint)
            : base(iMinWidth, bDisabled)
        {
            _stEmptyRowHint = stEmptyRowHint;
        }

        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            IDetailAdapter adapter = node.CellValues[nColumnIndex] as IDetailAdapter;
            return adapter != null && adapter.Incomplete;
        }

        protected override string ConvertToString(object value)
        {
            IDetailAdapter adapter = value as IDetailAdapter;
            if (adapter != null)
                return adapter.Details;
            return value is string && ((string)value).Length == 0 ? _stEmptyRowHint : base.ConvertToString(value);
        }
    }
}
