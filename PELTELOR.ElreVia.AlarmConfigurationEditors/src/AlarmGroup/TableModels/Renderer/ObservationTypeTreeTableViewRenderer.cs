// Written for this build: part of 116's own code that was not shipped: the renderer of the observation type column.
using System.Drawing;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
    /// <summary>Shows the observation's icon and name; an undefined observation is a problem.</summary>
    internal sealed class ObservationTypeTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
    {
        internal ObservationTypeTreeTableViewRenderer(int iMinWidth)
            : base(iMinWidth, false)
        {
        }

        protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
        {
            IObservationType observation = node.CellValues[nColumnIndex] as IObservationType;
            return observation != null && observation.Type == ObservationType.NONE;
        }

        protected override string ConvertToString(object value)
        {
            IObservationType observation = value as IObservationType;
            return observation == null ? base.ConvertToString(value) : observation.Name;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            IObservationType observation = node == null ? null : node.CellValues[nColumnIndex] as IObservationType;
            Icon icon = observation == null ? null : AlarmTreeTableModel.DetermineIcon(observation);
            if (icon != null && g != null)
                g.DrawIcon(icon, node.GetBounds(nColumnIndex, CellBoundsPortion.Icon));
            base.DrawCell(node, nColumnIndex, g);
        }
    }
}
