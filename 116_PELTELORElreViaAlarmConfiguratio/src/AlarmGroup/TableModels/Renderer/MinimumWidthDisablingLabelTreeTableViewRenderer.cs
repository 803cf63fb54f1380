using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
	/// <summary>
	/// The specialized label renderer with a minimum width, drawn gray if the text list is not available
	/// </summary>
	internal sealed class MinimumWidthDisablingLabelTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
	{
		/// <summary>
		/// The minimum width
		/// </summary>
		private int _iMinWidth;

		/// <summary>
		/// The object model
		/// </summary>
		private IAlarmGroupObjectModel _alarmGroupObjectModel;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iMinWidth">The minimum width to render</param>
		/// <param name="alarmGroupObjectModel">The object model</param>
		internal MinimumWidthDisablingLabelTreeTableViewRenderer(int iMinWidth, IAlarmGroupObjectModel alarmGroupObjectModel)
			: base(false)
		{
			this._iMinWidth = iMinWidth;
			this._alarmGroupObjectModel = alarmGroupObjectModel;
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.GetPreferredWidth"/>
		/// </summary>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// A width the user already stored wins, and the minimum applies only when none is
			// stored.
			if (this.IsStoredColumnWidthAvailable(node, nColumnIndex))
			{
				return base.GetPreferredWidth(node, nColumnIndex, g);
			}
			int iResult = base.GetPreferredWidth(node, nColumnIndex, g);
			// Returns the larger of the measured width and the minimum. For example, 40 measured
			// with a minimum of 80 gives 80.
			if (this._iMinWidth < iResult)
			{
				return iResult;
			}
			return this._iMinWidth;
		}		
	
		/// <summary>
		/// Returns the brush to use for the foreground. This deviates from <see cref="ProblemIndicatingTreeTableViewRenderer.GetForeColorBrush"/>in the fact that the brush will be gray if the table mode is not available
		/// </summary>
		/// <param name="node">The node</param>
		/// <param name="nColumnIndex">The column</param>
		/// <returns>The brush</returns>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// A missing text list greys out the labels; the caller disposes the new brush.
			if (false == this._alarmGroupObjectModel.TextListAdapter.Available)
			{
				return new SolidBrush(Color.DarkGray);
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
}
