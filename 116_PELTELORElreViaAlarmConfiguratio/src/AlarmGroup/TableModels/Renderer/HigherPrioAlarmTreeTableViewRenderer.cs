/*
 * Renders the higher-priority-alarm column, where each cell holds an alarm ID string. FindAlarm
 * scans the table model's current nodes for an alarm with that ID, and ExistsProblem, DrawCell and
 * ConvertToString all depend on it. An ID with no matching node is flagged as a problem, drawn as
 * the formatted not-found message and converted to that same message. A matching alarm is drawn
 * through TabularComboBox.DrawAlarm, the same icon, ID and details layout the editor's drop-down
 * uses, with column widths measured from that single alarm.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
	/// <summary>
	/// The specialized renderer for the higher prio cells handled by the <see cref="AlarmTreeTableModel"/>
	/// </summary>
	internal sealed class HigherPrioAlarmTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer
	{
		/// <summary>
		/// The table model
		/// </summary>
		private AlarmTreeTableModel _tableModel;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tableModel">The table model</param>
		/// <param name="iMinWidth">The mmimum width to render</param>
		internal HigherPrioAlarmTreeTableViewRenderer(AlarmTreeTableModel tableModel, int iMinWidth)
			: base(iMinWidth, false)
		{
			// Only the model reference is kept; its Nodes are read on every lookup, so results
			// follow the model's current contents.
			this._tableModel = tableModel;
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ExistsProblem"/>
		/// </summary>
		protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
		{
			// An empty string means no higher-priority alarm is set and is not a problem; null or
			// a non-string value is.
			if (node.CellValues[nColumnIndex] is string)
			{
				string stCellValue = (string)node.CellValues[nColumnIndex];
				if (string.IsNullOrEmpty(stCellValue))
				{
					return false;
				}

				return (null == this.FindAlarm(stCellValue));
			}

			return true;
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

			string stID = node.CellValues[nColumnIndex] as string;
			// Null or empty IDs return before the problem indicator is drawn, so such cells stay
			// blank.
			if (string.IsNullOrEmpty(stID))
			{
				return;
			}

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
			using (Brush foreColorBrush = this.GetForeColorBrush(node, nColumnIndex))
			{
				IAlarm targetAlarm = this.FindAlarm(stID);

				if (null == targetAlarm)
				{
					// ConvertToString wraps the unknown ID in the not-found error text, which is
					// then cut to the cell width.
					string stUnused = this.ConvertToString(stID);
					stUnused = GetTruncatedText(stUnused, bounds.Width, treeTableView.Font);
					g.DrawString(stUnused, treeTableView.Font, foreColorBrush, bounds.Left, bounds.Top);
				}
				else
				{
					// The ID column is exactly as wide as this alarm's ID. The details width stays
					// 0 when the observation type throws IncompleteConfigurationException, so the
					// details text is still drawn without a separate width.
					int iIDWithSimilarWordsLength = TextRenderer.MeasureText(targetAlarm.ID, treeTableView.Font).Width;
					int iDetailsWithSimilarWordsLength = 0;
					try
					{
						iDetailsWithSimilarWordsLength = TextRenderer.MeasureText(targetAlarm.ObservationType.Details, treeTableView.Font).Width;
					}
					catch (IncompleteConfigurationException)
					{
						// ignore incomplete configurations
					}

					TabularComboBox.DrawAlarm(targetAlarm, g, bounds, foreColorBrush, treeTableView.Font,
						iIDWithSimilarWordsLength, iDetailsWithSimilarWordsLength);
				}
			}

			base.DrawCellProblemIndicating(node, nColumnIndex, g);
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ConvertToString"/>
		/// </summary>
		protected override string ConvertToString(object value)
		{
			string stID = value as string;
			if (null == stID)
			{
				return string.Empty;
			}

			if (null == this.FindAlarm(stID))
			{
				return string.Format(Strings.ReferencedAlarmNotFound_Error, stID);
			}

			return stID;
		}

		/// <summary>
		/// The alarm with the specified object id, null if not found
		/// </summary>
		/// <param name="stID">The alarm ID</param>
		/// <returns>The alarm, null if not found</returns>
		private IAlarm FindAlarm(string stID)
		{
			// Linear scan in which the first node whose alarm ID matches wins, and null is
			// returned when none matches. stID must not be null because Equals is called on it;
			// every caller checks for this first.
			IAlarm result = null;
			AlarmTreeTableNode[] childNodes = this._tableModel.Nodes;
			bool bAreWeDone = false;
			int i = 0;
			while ((!bAreWeDone) && (i < childNodes.Length))
			{
				IAlarm alarm = childNodes[i].Alarm;
				if ((null != alarm) && stID.Equals(alarm.ID))
				{
					bAreWeDone = true;
					result = alarm;
				}

				if (false == bAreWeDone)
				{
					++i;
				}
			}

			return result;
		}
	}
}
