using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	/// <summary>
	/// The specialized combobox for displaying alarms in a tabular manner
	/// </summary>
	internal sealed class TabularComboBox : IconComboBox
	{
		/// <summary>
		/// The pen to use for drawing the lines separating the alarms parts
		/// </summary>
		private static readonly Pen LINE_PEN;

		/// <summary>
		/// The width reserved for the icon column
		/// </summary>
		internal const int ICON_WIDTH = 16;

		/// <summary>
		/// Static constructor
		/// </summary>
		static TabularComboBox()
		{
			// Created once and shared by every combo box and cell that draws alarms.
			LINE_PEN = new Pen(new SolidBrush(Color.LightGray));
		}

        /// <summary>
        /// The maximum length of a ID column
        /// </summary>
        /// <param name="font">The font to use for calculating</param>
        /// <returns>The maximum</returns>
        internal int GetMaxWithID(Font font)
        {
            int iIDWithMaxWidth = 0;
            // Only items tagged with an alarm count, so the empty entry adds no width.
            for (int i = 0; i < this.Items.Count; i++)
            {
                IconComboBoxItem item = this.Items[i] as IconComboBoxItem;
                if (null != item)
                {
                    IAlarm alarm = (item.Tag as IAlarm);
                    if (null != alarm)
                    {
                        iIDWithMaxWidth = System.Math.Max(iIDWithMaxWidth,
                            TextRenderer.MeasureText(alarm.ID, font).Width);
                    }
                }
            }
            return iIDWithMaxWidth;
        }

        /// <summary>
        /// The maximum length of a Details column
        /// </summary>
        /// <param name="font">The font to use for calculating</param>
        /// <returns>The maximum</returns>
        internal int GetMaxWithDetails(Font font)
        {
            int iDetailsWithMaxWidth = 0;
            for (int i = 0; i < this.Items.Count; i++)
            {
                IconComboBoxItem item = this.Items[i] as IconComboBoxItem;
                if (null != item)
                {
                    IAlarm alarm = (item.Tag as IAlarm);
                    if (null != alarm)
                    {
                        // An alarm with an incomplete configuration adds no details width.
                        try
                        {
                            iDetailsWithMaxWidth = System.Math.Max(iDetailsWithMaxWidth,
                                TextRenderer.MeasureText(alarm.ObservationType.Details, font).Width);
                        }
                        catch (IncompleteConfigurationException)
                        {
                            // ignore incomplete configurations
                        }
                    }
                }
            }
            return iDetailsWithMaxWidth;
        }

		/// <summary>
		/// <see cref="Control.OnDrawItem"/>
		/// </summary>
		protected override void OnDrawItem(DrawItemEventArgs ea)
		{
			/* fill background */
			ea.DrawBackground();

			/* draw focus */
			ea.DrawFocusRectangle();

			Rectangle bounds = ea.Bounds;

			// Created for each drawn item and not disposed here.
			SolidBrush foreColorBrush = new SolidBrush(ea.ForeColor);

            // Measured on every item draw so all rows share the same column positions.
            int iIDWithMaxWidth = this.GetMaxWithID(ea.Font);
            int iDetailsWithMaxWidth = this.GetMaxWithDetails(ea.Font);

			/* draw text */
			if (-1 == ea.Index)
			{
				ea.Graphics.DrawString(this.Text, ea.Font, foreColorBrush, bounds.Left, bounds.Top);
				return;
			}
			IconComboBoxItem item = this.Items[ea.Index] as IconComboBoxItem;
			if (null == item)
			{
				ea.Graphics.DrawString(this.Items[ea.Index].ToString(), ea.Font, foreColorBrush, bounds.Left, bounds.Top);
				return;
			}
			// Items without an icon, such as the empty entry, are drawn as plain text.
			if (null == item.Icon)
			{
				ea.Graphics.DrawString(item.Text, ea.Font, foreColorBrush, bounds.Left, bounds.Top);
				return;
			}
			IAlarm alarm = item.Tag as IAlarm;
			if (null == alarm)
			{
				ea.Graphics.DrawString(item.Text, ea.Font, foreColorBrush, 
					bounds.Left + item.Icon.Size.Width, bounds.Top);
				return;
			}

            DrawAlarm(alarm, ea.Graphics, bounds, foreColorBrush, ea.Font, 
				iIDWithMaxWidth, iDetailsWithMaxWidth);
		}

		/// <summary>
		/// Draws the alarm into the specified frame
		/// </summary>
		/// <param name="alarm">The alarm</param>
		/// <param name="graphics">The graphics object</param>
		/// <param name="bounds">The bounds to draw to</param>
		/// <param name="brush">The brush to draw with</param>
		/// <param name="font">The font to draw with</param>
		/// <param name="iMaxLengthID">The with to use for the Id column</param>
        /// <param name="iMaxLengthDetails">The with to use for the Details column</param>
        internal static void DrawAlarm(IAlarm alarm, Graphics graphics, Rectangle bounds, Brush brush, Font font,
            int iMaxLengthID, int iMaxLengthDetails)
		{
			Icon icon = AlarmTreeTableModel.DetermineIcon(alarm.ObservationType);
			if (null != icon)
			{
				graphics.DrawIcon(icon, bounds.Left, bounds.Top);
			}

			// Layout is icon, a divider 2 px after the 16 px icon column, then the ID column,
			// another divider, then details. Each divider is skipped when it falls past the right
			// edge.
			int iCurrentPosition = bounds.Left + TabularComboBox.ICON_WIDTH + 2;
			if (iCurrentPosition < bounds.Left + bounds.Width)
			{
				graphics.DrawLine(TabularComboBox.LINE_PEN, iCurrentPosition, 
					bounds.Top, iCurrentPosition, bounds.Bottom);
				iCurrentPosition += 2;

				string stReduced = null;
				graphics.DrawString(alarm.ID, font, brush, iCurrentPosition, bounds.Top);
				// Advances by the shared ID column width and not by this ID's own width, so the
				// dividers line up across rows.
				iCurrentPosition = iCurrentPosition + iMaxLengthID + 2;
				if (iCurrentPosition < bounds.Left + bounds.Width)
				{
					graphics.DrawLine(TabularComboBox.LINE_PEN, iCurrentPosition, bounds.Top, iCurrentPosition, bounds.Bottom);
					iCurrentPosition += 2;
					try
					{
						int iRemainingWidth = bounds.Left + bounds.Width - iCurrentPosition;
						stReduced = alarm.ObservationType.Details;
						stReduced = ProblemIndicatingTreeTableViewRenderer.GetTruncatedText(stReduced, iRemainingWidth, font);
						// Details are left out when 30 px or less remain, too little to be
						// readable.
						if (30 < iRemainingWidth)
						{
							graphics.DrawString(stReduced, font, brush, iCurrentPosition, bounds.Top);
						}
                    }
                    catch (IncompleteConfigurationException)
                    {
                        // ignore incomplete configurations
                    }
                }
            }
        }
	}
}
