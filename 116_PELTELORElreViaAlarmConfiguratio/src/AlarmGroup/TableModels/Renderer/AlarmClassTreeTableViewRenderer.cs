/*
 * Draws and validates alarm class cells whose value is an IAlarmClassAdapter. ExistsProblem
 * decides both whether the icon is drawn and whether the base problem indicator is shown, and
 * ConvertToString supplies the adapter's Name as the cell text. A problem cell shows text only,
 * starting at the left edge, while a valid cell shows its icon with the text shifted right by the
 * icon width.
 */
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
	/// <summary>
	/// The specialized renderer for the alarm class cells handled by the <see cref="AlarmTreeTableModel"/>
	/// </summary>
	internal sealed class AlarmClassTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iMinWidth">The minimum width to render</param>
		/// <param name="bDisabled">Indicates if the table model is available or not</param>
		internal AlarmClassTreeTableViewRenderer(int iMinWidth, bool bDisabled)
			: base(iMinWidth, bDisabled)
		{
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ExistsProblem"/>
		/// </summary>
		protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
		{
			// Any value that is not an adapter, including null, counts as a problem. The fallback
			// adapters always report Available false, so their cells are always flagged.
			IAlarmClassAdapter adapter = node.CellValues[nColumnIndex] as IAlarmClassAdapter;
			if (null == adapter)
			{
				return true;
			}
			return !adapter.Available;
		}

		/// <summary>
		/// <see cref="ITreeTableViewRenderer.DrawCell"/>
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (null == node || null == g)
			{
				return;
			}

			TreeTableView treeTableView = node.View;
			if (null == treeTableView)
			{
				return;
			}

			IAlarmClassAdapter adapter = node.CellValues[nColumnIndex] as IAlarmClassAdapter;
			if (null == adapter)
			{
				return;
			}

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
			Icon icon = null;
			// The icon is taken only when there is no problem, so a problem cell falls into the
			// text-only branch below.
			if (false == this.ExistsProblem(node, nColumnIndex))
			{
				icon = adapter.Icon;
			}
			using (Brush foreColorBrush = this.GetForeColorBrush(node, nColumnIndex))
			{
				// Truncation uses the whole text-area width in both branches; the icon branch only
				// moves the text's start point.
				string stUnused = this.GetTruncatedText(treeTableView, node, nColumnIndex, bounds.Width);
				if (null == icon)
				{
					g.DrawString(stUnused, treeTableView.Font,
						foreColorBrush, bounds.Left, bounds.Top);
				}
				else
				{
					Size size = icon.Size;
					g.DrawIcon(icon, bounds.Left, bounds.Top);
					g.DrawString(stUnused, treeTableView.Font,
						foreColorBrush, bounds.Left + icon.Size.Width, bounds.Top);
				}
			}
			// The problem indicator is drawn after the brush is disposed, on top of the text and
			// icon already painted.
			base.DrawCellProblemIndicating(node, nColumnIndex, g);
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ConvertToString"/>
		/// </summary>
		protected override string ConvertToString(object value)
		{
			IAlarmClassAdapter adapter = value as IAlarmClassAdapter;
			if (null == adapter)
			{
				// Values other than adapters use the base conversion; adapters show their Name,
				// for example the please-select text of the not-selected adapter.
				return base.ConvertToString(value);
			}
			return adapter.Name;
		}
	}
}
