using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using System.Windows.Forms;
using System;
using System.Drawing;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Renderer namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Renderer
{
	/// <summary>
	/// Represents the renderer to show the available <see cref="IAlarmNotifiable"/>s.
	/// </summary>
	internal sealed class AlarmNotifiableTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
	{
		#region Implementation of AlarmNotifiableTreeTableViewRenderer
		/// <summary>
		/// Initializes a new instance of the <see cref="AlarmNotifiableTreeTableViewRenderer"/> class.
		/// </summary>
		/// <param name="iPreferredWidth">The preferrred with.</param>
		internal AlarmNotifiableTreeTableViewRenderer(
			int iPreferredWidth)
			: base(false)
		{
			_iPreferredWidth = iPreferredWidth;
		}

		private int _iPreferredWidth;
		/// <summary>
		/// Returns the preferred width of the content of the specified cell.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">Index of the n column.</param>
		/// <param name="g">The graphics object where it is drawn on.</param>
		/// <returns>Returns the preferred with of the column.</returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			int w = 0;
			if (null != node)
			{
				// A kept column width overrides the measured width.
				if(IsStoredColumnWidthAvailable(node, nColumnIndex))
					return base.GetPreferredWidth(node, nColumnIndex, g);
				string name = null;
				IAlarmNotifiable notifiable = node.CellValues[nColumnIndex] as IAlarmNotifiable;
				if (null != notifiable)
				{
					name = notifiable.Name;
				}
				// Empty rows, such as the placeholder row, use the fixed preferred width if it is
				// not negative.
				if (string.IsNullOrEmpty(name) && 0 <= _iPreferredWidth)
				{
					return _iPreferredWidth;
				}
				
				TreeTableView view = node.View;
				if (null != view)
				{
					StringFormat format = GetStringFormat(view, nColumnIndex);
					using (Font font = new Font(
						view.Font,
						GetFontStyle(node, nColumnIndex)))
					{
						Size size = TextRenderer.MeasureText(name, font);
						// Two pixels are added to the measured text width as margin; a text of 80
						// pixels gives 82.
						w = size.Width + 2;
					}
				}
			}
			return w;
		}

		/// <summary>
		/// Draws the cell.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">Index of the n column.</param>
		/// <param name="g">The graphics object.</param>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (null == node)
				throw new ArgumentNullException("node");
			if (null == g)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (null == view)
				throw new ArgumentException("The node is not associated with a view.");
			IAlarmNotifiable notifiable = node.CellValues[nColumnIndex] as IAlarmNotifiable;
			Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.TextAndEditor);
			// A cell without a notifiable is the row for adding a new action and shows the grey
			// hint text.
			if(null == notifiable)
			{
				SolidBrush forecolorbrush = new SolidBrush(Color.DarkGray);
				string truncatedText = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(Strings.AddNewNotificationActionHint_Text, rect.Width, view.Font);
				g.DrawString(truncatedText, view.Font, forecolorbrush, rect.Left, rect.Top);
				return;
			}
			Icon icon = AlarmNotificationTreeTableModel.DetermineIcon(notifiable);
			SolidBrush brush = new SolidBrush(view.ForeColor);
			if(null == icon)
			{
				g.DrawString(notifiable.Name, view.Font, brush, rect.Left, rect.Top);
				return;
			}
			
			Size size = icon.Size;
			g.DrawIcon(icon, rect.Left, rect.Top);
			// The name is drawn right of the icon, offset by the icon width.
			g.DrawString(notifiable.Name, view.Font, brush, rect.Left + size.Width, rect.Top);
		}
		#endregion
	}
}
