/*
 * Paints the rows of the clone result tree. Each child row gets a background colour chosen by its
 * clone's combined hash code, so rows under one parent that share that code share a colour. In the
 * third column, the first case-insensitive match of the filter text is underlaid in yellow. The
 * colour map is rebuilt whenever a row of a different parent is painted. The static palette
 * brushes are also read by STSnippetControlProvider to clear marks, and the brush picked for a row
 * is stored on its ResultNode for ResultController.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
	using PELTELOR.ElreVia.CloneDetection.ResultView.Nodes;
	using PELTELOR.ElreVia.Controls.Controls;
	using System.Windows.Forms;
	/// <summary>
	/// Renders the result nodes with a background color per combination of hash codes and highlights the filter text.
	/// </summary>
	internal sealed class HashcodeHighlightningTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		private readonly static System.Drawing.Color LightLightPink = System.Drawing.Color.FromArgb(255, 217, 221);
		private readonly static System.Drawing.Color LightLightSalmon = System.Drawing.Color.FromArgb(255, 211, 193);
		private readonly static System.Drawing.Color LightLightSeaGreen = System.Drawing.Color.FromArgb(156, 252, 246);
		private readonly static System.Drawing.Color LightLightSkyBlue = System.Drawing.Color.FromArgb(172, 221, 252);
		private readonly static System.Drawing.Color LightLightViolet = System.Drawing.Color.FromArgb(251, 211, 251);
		private readonly static System.Drawing.Color LightLightGreen = System.Drawing.Color.FromArgb(216, 251, 211);
		private readonly static System.Drawing.Color LightLightGray = System.Drawing.Color.FromArgb(225, 223, 223);
		
		/// <summary>
		/// Static field initializers run in textual order, so the custom colours declared above are
		/// already set when this array is built; declaring them below it would fill those slots
		/// with empty colours.
		/// </summary>
		private static  System.Drawing.Color[] s_BackgroundColors = new System.Drawing.Color[] {
			System.Drawing.Color.LightGoldenrodYellow,
			LightLightSeaGreen,
			System.Drawing.Color.LightSteelBlue,
			System.Drawing.Color.LightCyan,
			LightLightGray,
			LightLightSkyBlue,
			LightLightViolet,
			LightLightPink,
			LightLightGreen,
			LightLightSalmon
		};

		/// <summary>
		/// Filled once by the static constructor with one long-lived brush per palette colour;
		/// these are never disposed, unlike the brushes returned from GetBackColorBrush.
		/// </summary>
		private static System.Collections.Generic.Dictionary<System.Drawing.Color, System.Drawing.Brush> s_htBackgroundBrushes = null;

        internal static HashcodeHighlightningTreeTableViewRenderer Instance { get; } = new HashcodeHighlightningTreeTableViewRenderer();
        /// <summary>
        /// Maps a combined hash code to its palette colour, valid only for the children of
        /// _lastParent.
        /// </summary>
        private Dictionary<ulong, System.Drawing.Color> _htColorForHashsetCombination = new System.Collections.Generic.Dictionary<ulong, System.Drawing.Color>();
        private string _stFilter = null;

        private readonly static System.Drawing.Color s_DefaultSelectionBackground = Color.FromArgb(185, 217, 244);  
        private readonly static System.Drawing.Brush s_DefaultBackground;


		/// <seealso cref="LabelTreeTableViewRenderer()"/>
		private HashcodeHighlightningTreeTableViewRenderer()
			: base(false)
		{
		}


		/// <summary>
		/// Initializes the static members of the <see cref="HashcodeHighlightningTreeTableViewRenderer"/> class.
		/// </summary>
		static HashcodeHighlightningTreeTableViewRenderer()
		{
			bool bFirst = true;
			s_htBackgroundBrushes = new Dictionary<Color, Brush>();

			foreach (var color in s_BackgroundColors)
			{
				var brush = new SolidBrush(color);

				if (bFirst)
				{
					bFirst = false;
					s_DefaultBackground = brush;
				}

				s_htBackgroundBrushes.Add(color, brush);
			}
		}

		internal static System.Collections.Generic.IEnumerable<System.Drawing.Brush> BackgroundBrushes { get { return s_htBackgroundBrushes.Values; } }
		internal static System.Drawing.Brush DefaultBackground { get { return s_DefaultBackground; } }

		private void PrepareRenderingOfNewParentIfNecessary(ITreeTableNode currParent)
		{
			// The map is cached per parent object, so repainting rows of the same parent skips the
			// rebuild; painting a row of another parent discards the previous map.
			if ((_lastParent == null) || (currParent != _lastParent))
			{
				_htColorForHashsetCombination.Clear();
				int colorIndex = -1;
				int n = currParent.ChildCount;
				for (int i = 0; i < n; i++)
				{
					var child = currParent.GetChild(i) as ResultNode;
					if (child != null)
					{
						ulong combinedHashcode = GetCombinedHashcode(child.Clone);
						if (!_htColorForHashsetCombination.ContainsKey(combinedHashcode))
						{
							// Each new hash code takes the next palette entry, wrapping after ten:
							// children with codes A, B, A, C get entries 0, 1, 0, 2, and an
							// eleventh distinct code reuses entry 0.
							colorIndex++;
							colorIndex %= s_BackgroundColors.Length;
							_htColorForHashsetCombination.Add(combinedHashcode, s_BackgroundColors[colorIndex]);
						}

					}
				}

				_lastParent = currParent;
			}
		}


        private ulong GetCombinedHashcode(Clone clone)
        {
            // Bitwise OR of the two hashes, so clones whose hashes OR to the same value get the
            // same colour even when the individual hashes differ.
            return clone.HashIncludingLiteralValues | clone.HashIncludingVariableNames;
        }

        private ITreeTableNode _lastParent;



		/// <seealso cref="LabelTreeTableViewRenderer.GetBackColorBrush"/>
		protected override System.Drawing.Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			TreeTableView view = node.View;

			// Every brush created in this method's own branches is new because DrawCell disposes
			// the brush it receives; returning a cached palette brush would dispose the shared
			// one.
			if (node.Selected)
			{
				return new SolidBrush(s_DefaultSelectionBackground);
			}

			ResultNode resultNode = view?.GetModelNode(node) as ResultNode;

			// Only child rows, which have a parent, are coloured; root rows and codes missing from
			// the map fall through to the base renderer.
			if (resultNode != null && resultNode.Parent != null)
			{
				PrepareRenderingOfNewParentIfNecessary(resultNode.Parent);

				ulong hashcode = GetCombinedHashcode(resultNode.Clone);
				System.Drawing.Color color = System.Drawing.Color.White;
				if (_htColorForHashsetCombination.TryGetValue(hashcode, out color)) {                    
					// Records the shared palette brush on the node so ResultController can pass it
					// to PositionMerger when this clone is compared.
					resultNode.Background = s_htBackgroundBrushes[color];
					return new SolidBrush(color);
				}
				
			}

			return base.GetBackColorBrush(node, nColumnIndex);

		}

		/// <seealso cref="LabelTreeTableViewRenderer.DrawCell"/>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// Get the bounds of the cell
			Rectangle rcBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

			// Put the cell value into a string
			string stText = ConvertToString(node.CellValues[nColumnIndex]);

			// Get an array of tabstops
			StringFormat sf = GetStringFormat(view, nColumnIndex);

			// Get the background color and fill the background
			using (Brush brush = GetBackColorBrush(node, nColumnIndex))
			{
				g.FillRectangle(brush, rcBounds);
			}

			// move the text rectangle to the right a little bit
			rcBounds.X += 2;

			// We want to use TextRenderer, so create the text formatting flags
			TextFormatFlags tff = TextFormatFlags.EndEllipsis	// Show ellipsis when text doesn't fit
								  | TextFormatFlags.VerticalCenter	// Vertically center the text - Same StringFormatFlags.LineAlignCenter
								  | TextFormatFlags.NoPadding;		// We use our own padding

			// Get the text color and draw the text
			using (Brush brush = GetForeColorBrush(node, nColumnIndex))
			{
				Font font = null;

				try
				{
					// Create a scaled font based on font style information
					font = new Font(view.Font, GetFontStyle(node, nColumnIndex));

					// check if we should highlight the filter text
					bool bReplace = (2 == nColumnIndex);
					int iPos = -1;
					if (bReplace)
					{
						// Only the third column is searched; a null or empty filter, or no match,
						// leaves bReplace false and draws no highlight.
						iPos = string.IsNullOrEmpty(_stFilter) ? -1 : stText.IndexOf(_stFilter, StringComparison.OrdinalIgnoreCase);
						bReplace = (iPos >= 0);
					}

					if (bReplace)
					{
						// Example: text "Main_Loop" with filter "loop" gives iPos 5, stPart1
						// "Main_" and stPart2 "Loop" in the text's own casing.
						string stPart1 = stText.Substring(0, iPos);
						string stPart2 = stText.Substring(iPos, _stFilter.Length);
						// Each part is measured between '<' and '>' and the width of "<>" is
						// subtracted, so the padding MeasureText adds cancels out and only the
						// part's own width remains.
						int iOffsetX = TextRenderer.MeasureText("<" + stPart1 + ">", font).Width -
							           TextRenderer.MeasureText("<>", font).Width;
						int iWidth = TextRenderer.MeasureText("<" + stPart2 + ">", font).Width -
									 TextRenderer.MeasureText("<>", font).Width;


						Rectangle rcHighlight = new Rectangle(rcBounds.X + iOffsetX, rcBounds.Y, 
															  iWidth, rcBounds.Height);
						// Clips to the cell: the rectangle starts at the shifted X and is 2 pixels
						// narrower, so its right edge is the cell's original right edge and a long
						// match is cut there.
						rcHighlight = Rectangle.Intersect(new Rectangle(rcBounds.X, rcBounds.Y, rcBounds.Width-2, rcBounds.Height), rcHighlight);
						g.FillRectangle(Brushes.Yellow, rcHighlight);
					}

					// black foreground text unless the brush provides a color
					Color fgColor = Color.Black;
					if (brush is SolidBrush)
					{
						fgColor = ((SolidBrush)brush).Color;
					}

					// Draw the text
					TextRenderer.DrawText(g, stText, font, rcBounds, fgColor, tff);
				}
				finally
				{
					// The font is created for each cell and released here even if measuring or
					// drawing throws.
					font?.Dispose();
				}
			}
		}

        /// <summary>
        /// Write-only; ResultController.SetFilter keeps it in step with its own filter, and it
        /// affects rows painted afterwards.
        /// </summary>
        internal string Filter { set { _stFilter = value; } }
    }
}
