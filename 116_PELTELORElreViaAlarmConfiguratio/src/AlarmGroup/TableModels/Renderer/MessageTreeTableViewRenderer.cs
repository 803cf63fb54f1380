using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer
{
	/// <summary>
	/// The specialized renderer for the message cells handled by the <see cref="AlarmTreeTableModel"/>
	/// </summary>
	internal sealed class MessageTreeTableViewRenderer : ProblemIndicatingTreeTableViewRenderer, ITreeTableViewRenderer2
	{
		#region !!! Linefeed-related considerations  !!!
		/// <summary>
		/// The "\r\n" to search for
		/// </summary>
		private const string LINEFEED = "\r\n";

		/// <summary>
		/// The Bitmap to draw if there is a linefeed in the message string
		/// </summary>
		private static readonly Bitmap LINEFEED_BITMAP;

		/// <summary>
		/// The size of the bitmap
		/// </summary>
		private static readonly int LINEFEED_BITMAP_WIDTH;

		/// <summary>
		/// Static constructor for initializing static members
		/// </summary>
		static MessageTreeTableViewRenderer()
		{
			LINEFEED_BITMAP = APEnvironment.Engine.ResourceManager.GetBitmap(
                typeof(MessageTreeTableViewRenderer),
				"PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.Linefeed.png");
			// Cached once, so every cell reserves the same width for the marker.
			LINEFEED_BITMAP_WIDTH = LINEFEED_BITMAP.Size.Width;
		}

		#endregion

		/// <summary>
		/// The object model
		/// </summary>
		private IAlarmGroupObjectModel _alarmGroupObjectModel;

		/// <summary>
		/// Indicating if optional
		/// </summary>
		private bool _bOptional;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iMinWidth">The minimum width to render</param>
		/// <param name="alarmGroupObjectModel">The object model</param>
		/// <param name="bOptional">If optional</param>
		internal MessageTreeTableViewRenderer(int iMinWidth, IAlarmGroupObjectModel alarmGroupObjectModel, bool bOptional)
			: base(iMinWidth, false)
		{
			this._alarmGroupObjectModel = alarmGroupObjectModel;
			this._bOptional = bOptional;
		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ExistsProblem"/>
		/// </summary>
		protected override bool ExistsProblem(TreeTableViewNode node, int nColumnIndex)
		{
			ITextListRowAdapter adapter = node.CellValues[nColumnIndex] as ITextListRowAdapter;
			if (null == adapter)
			{
				return true;
			}

			// A row that does not exist in the text list is always a problem, even for optional
			// messages.
			if (TextListRowState.NotExisting == adapter.State)
			{
				return true;
			}

			// An empty default text is a problem only for mandatory messages.
			return ((string.IsNullOrEmpty(adapter.Default)) && (false == this._bOptional));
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

			ITextListRowAdapter textListRowAdapter = node.CellValues[nColumnIndex] as ITextListRowAdapter;
			if (null == textListRowAdapter)
			{
				return;
			}

			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
			using (Brush foreColorBrush = this.GetForeColorBrush(node, nColumnIndex))
			{
				// Placeholder precedence: optional gives empty, then a missing text list gives the
				// error text, otherwise an input prompt.
				string stDefaultValueToShow = Strings.PleaseEnterText_Text;
				if (false == this._alarmGroupObjectModel.TextListAdapter.Available)
				{
					stDefaultValueToShow = Strings.TextListNotFound2_Error;
				}

				if (this._bOptional)
				{
					stDefaultValueToShow = string.Empty;
				}

				string stUnused = this.GetTruncatedText(treeTableView, node, nColumnIndex, bounds.Width, stDefaultValueToShow);

				int iIndex = -1;
				if (false == string.IsNullOrEmpty(stUnused))
				{
					iIndex = stUnused.IndexOf(LINEFEED);
				}

				// With no line break the text is drawn with its problem marker. With a line break
				// the marker is left out and the linefeed bitmap is drawn instead.
				if (0 > iIndex)
				{
					g.DrawString(stUnused, treeTableView.Font,
						foreColorBrush, bounds.Left, bounds.Top);

					base.DrawCellProblemIndicating(node, nColumnIndex, g);
				}
				else
				{
					// Keeps the first line and truncates again with room kept for the bitmap. For
					// example, a 200 px cell and a 16 px bitmap leave 184 px.
					stUnused = stUnused.Substring(0, iIndex);
					int iRectWitdh = bounds.Width - LINEFEED_BITMAP_WIDTH;
					stUnused = this.GetTruncatedText(treeTableView, node, nColumnIndex, iRectWitdh, 
						stUnused, null);

					g.DrawString(stUnused, treeTableView.Font,
						foreColorBrush, bounds.Left, bounds.Top);

					this.DrawIconRightJustified(LINEFEED_BITMAP, node, nColumnIndex, g);
				}
			}

		}

		/// <summary>
		/// <see cref="ProblemIndicatingTreeTableViewRenderer.ConvertToString"/>
		/// </summary>
		protected override string ConvertToString(object value)
		{
			ITextListRowAdapter adapter = value as ITextListRowAdapter;
			if (null == adapter)
			{
				return base.ConvertToString(value);
			}
			
			return adapter.Default;
		}

		/// <summary>
		/// <see cref="ITreeTableViewRenderer2.GetStringRepresentation"/>
		/// </summary>
		public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			object cellValue = node.CellValues[nColumnIndex];
			if (null == cellValue)
			{
				// A null cell falls back to the base representation instead of the adapter
				// conversion.
				return base.GetStringRepresentation(node, nColumnIndex);
			}

			return this.ConvertToString(cellValue);
		}

		/// <summary>
		/// <see cref="ITreeTableViewRenderer2.NeedsTooltip"/>
		/// </summary>
		public new bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			return (this.GetStringRepresentation(node, nColumnIndex).Contains(LINEFEED));
		}
	}
}
