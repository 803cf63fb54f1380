/*
 * Draws cross-reference tree-table cells as an optional small icon followed by a one-line label,
 * and supplies the label text for string conversion. DrawCell reads the cell object for the
 * column. If it is a CrossRefIconLabelTreeTableViewCellData, the icon is drawn at the left edge
 * when the cell is wide enough, and the label is drawn in the area to its right after that area is
 * filled with the background brush. One shared instance is exposed through NormalString.
 */
namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	using System;
	using System.Drawing;
    using System.Windows.Forms;

	using PELTELOR.ElreVia.Controls.Controls;

	/// <summary>
	/// Shows an image and an arbitrary value in a TreeTableView.
	/// </summary>
    /// <seealso cref="CrossRefIconLabelTreeTableViewCellData"/>
	internal class CrossRefIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
	{
		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		public CrossRefIconLabelTreeTableViewRenderer()
		: base(false)
		{
		}
		
		/// <summary>
		/// Called for painting the TreeTableView.
		/// </summary>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if(node == null)
				throw new ArgumentNullException("node");
			if(g == null)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if(view == null)
				throw new ArgumentException("The node is not associated with a view.");

			CrossRefIconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as CrossRefIconLabelTreeTableViewCellData;
			Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.OuterRectangle);
			if(cellData != null)
			{
				if (cellData.Image != null)
				{
					// The icon is drawn only when the cell is wider than the icon plus 4 pixels; a
					// 16-pixel icon needs a width of at least 21. It is then centered vertically.
					if (rect.Width > (SystemInformation.SmallIconSize.Width + 4))
					{
						g.DrawImageUnscaled(
							cellData.Image,
							(rect.Left + 2),
							(rect.Top + (rect.Height - SystemInformation.SmallIconSize.Height) / 2),
							SystemInformation.SmallIconSize.Width,
							SystemInformation.SmallIconSize.Height);
					}
				}

				string stText = cellData.Label;
				// The text area always starts after an icon-width-plus-6 slot, even when no image
				// is drawn, so labels in activated and inactive rows start at the same x.
				rect.X = rect.X + (SystemInformation.SmallIconSize.Width + 6);
				rect.Width = rect.Width - (SystemInformation.SmallIconSize.Width + 6);
				// A cell no wider than the icon slot leaves a width of zero or less, so nothing
				// more is drawn, not even the background.
				if (stText != null && rect.Width > 0)
				{
					// CRLF is replaced first so that it becomes two spaces rather than four. Each
					// kind of line break then renders on a single line.
					stText = stText.Replace("\r\n", "  ");
					stText = stText.Replace("\r", "  ");
					stText = stText.Replace("\n", "  ");
					StringFormat
						format = GetStringFormat(view, nColumnIndex);
					Brush
						brushBack = GetBackColorBrush(node, nColumnIndex);

					// Brushes and the font are created on each call and disposed in finally
					// blocks, even when drawing throws.
					try
					{
						g.FillRectangle(brushBack, rect);
					}
					finally
					{
						if (brushBack != null)
							brushBack.Dispose();
					}

					Brush
						brushFore = GetForeColorBrush(node, nColumnIndex);

					try
					{
						Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex));

						try
						{
						    if(stText.Length > MAX_STRING_LENGTH)
						        stText = stText.Substring(0, MAX_STRING_LENGTH);
						    g.DrawString(stText, font, brushFore, rect, format);
						}
						finally
						{
							if (font != null)
								font.Dispose();
						}
					}
					finally
					{
						if (brushFore != null)
							brushFore.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Converts the value to a string.
		/// </summary>
		protected override string ConvertToString(object value)
		{
			CrossRefIconLabelTreeTableViewCellData data = value as CrossRefIconLabelTreeTableViewCellData;
			// Values of any other type convert to an empty string. Otherwise only the label goes
			// to the base conversion.
			if (data == null)
				return string.Empty;
			return base.ConvertToString(data.Label);
		}

        /// <summary>
        /// Gets the globally shared instance of <see cref="CrossRefIconLabelTreeTableViewRenderer"/>.
        /// </summary>
		public static ITreeTableViewRenderer NormalString
		{
			get { return s_normalString; }
		}

		/// <summary>
		/// The globally shared instance of <see cref="CrossRefIconLabelTreeTableViewRenderer"/>.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new CrossRefIconLabelTreeTableViewRenderer();
		private static readonly int MAX_STRING_LENGTH = 4096; // prevent exception in Graphics.DrawString
	}
}
