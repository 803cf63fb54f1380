/*
 * Prints cross-reference nodes as a table over as many pages as needed. The constructor takes a
 * snapshot of the model's nodes, or of the selected ones only. The first PrintPage call fixes the
 * column widths from that snapshot and the page width. Each page then gets a header and as many
 * nodes as fit. _current carries the position from page to page, so pages must be printed in order
 * with one painter.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Printing;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	internal class CrossRefPainter : IPrintPainter
	{
		private const int HEADER_TOP_SPACING = 5;
		private const int HEADER_BOTTOM_SPACING = 15;

		public CrossRefPainter(CrossReferenceModel model, bool selectedOnly, Font font, Brush brush)
		{
			_font = font;
			_brush = brush;
            // Built from the same brush and used for the header rule and, through
            // CrossRefNode.Print, for the dotted separators.
            _pen = new Pen(_brush);
			_model = model;
			_selectedOnly = selectedOnly;
			_nodes = _model.GetNodes(selectedOnly).ToLList();
		}

		/// <summary>
		/// Column Widths are calculated and stored in the painter object. This method has to be called before PrintPage
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pageRect"></param>
		private void ComputeColumnWidths(Graphics g, Rectangle pageRect)
		{
			int cols = Common.Columns.Count();
			_columnWidths = new int[cols];
			// Column Widths depend on the longest single entry for each column
			foreach (CrossRefNode child in _nodes)
			{
				for (int i = 0; i < cols; i++)
                {
                    if (i != (int)ECColumn.COMMENT)
                    {
                        // Appending SPACING pads each cell by one character's width.
                        string text = (string)child.GetValue(i) + SPACING;
                        var size = g.MeasureString(text, _font).ToSize();
                        int width = size.Width;
                        _columnWidths[i] = Math.Max(_columnWidths[i], width);
                    }
				}
			}
            int nWidth = 0;
            {
                // A header name can make a column wider than its data needs; nWidth sums the
                // resulting widths.
                for (int i = 0; i < cols; i++)
                {
                    string text = _model.GetColumnName(i) + SPACING;
                    int width = g.MeasureString(text, _font).ToSize().Width;
                    _columnWidths[i] = Math.Max(_columnWidths[i], width);
                    nWidth += _columnWidths[i];
                }
                // Takes one unit off the widest column for each unit of excess, taking the first
                // column on ties. With widths 100, 60 and 40 and a page of 180, all 20 units come
                // off the first column, leaving 80, 60, 40.
                for (int i = nWidth - pageRect.Width; i > 0; i--)                
                {
                    int iIndex = 0;
                    int nLongestLength = 0;
                    for(int j = 0; j < cols; j++)
                    {
                        if (_columnWidths[j] > nLongestLength)
                        {
                            nLongestLength = _columnWidths[j];
                            iIndex = j;
                        }                        
                    }
                    _columnWidths[iIndex]--;
                }                
            }            
		}

		#region IPrintPainter Members

		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			bool bHasMorePages = false;

			// compute column widths if we print the first page only
			if (_columnWidths == null)
			{
				ComputeColumnWidths(g, pageRect);
			}

			nConsumedHeight = 0;
			int currentY = pageRect.Top;

			// print header
			nConsumedHeight += PrintHeader(g, pageRect);

			// print nodes
			currentY += nConsumedHeight;
			while (_current < _nodes.Count)
			{
				var node = _nodes[_current];
				// Each node gets the space left on the page below what is already printed.
				Rectangle nodeRect = new Rectangle(pageRect.X, currentY, pageRect.Width, pageRect.Height - nConsumedHeight);
				int height = node.Print(g, nodeRect, _font, _brush, _pen, _columnWidths);
				// A negative height means the node didn't fit. More pages are reported only if
				// some node has already been printed, so a first node taller than a page ends
				// printing.
				if (height < 0)
				{
					// node doesn't fit
					bHasMorePages = _current > 0;
					return bHasMorePages;
				}
				else
				{
					_current++;
					nConsumedHeight += height;
					currentY += height;
				}
			}
			
			// Reached when all remaining nodes fit on this page, which ends printing.
			return bHasMorePages;
		}

		/// <summary>
		/// Draws the column names at the computed widths, skipping the comment column. It then
		/// draws a rule 5 below the tallest name and adds 15 more of space. The returned height is
		/// where the first node starts.
		/// </summary>
		private int PrintHeader(Graphics g, Rectangle pageRect)
		{
			Debug.Assert(_columnWidths != null);
			// print header
			int height = 0;

			int x = pageRect.X;
			for (int i = 0; i < Common.Columns.Count(); i++)
			{
                if (i != (int)ECColumn.COMMENT)
                {
                    int width = _columnWidths[i];
                    string text = Common.Columns[i];
                    int headerheight = g.MeasureString(text, _font, width).ToSize().Height;
                    height = Math.Max(height, headerheight);
                    Rectangle rect = new Rectangle(x, pageRect.Y, width, pageRect.Height);
                    g.DrawString(text, _font, _brush, rect);
                    x += width;
                }
            }

			height += HEADER_TOP_SPACING;

			// line. 
			g.DrawLine(_pen, pageRect.X, pageRect.Y + height, pageRect.X + pageRect.Width, pageRect.Y + height);

			// space after the header
			height += HEADER_BOTTOM_SPACING;

			return height;
		}

		#endregion

		private CrossReferenceModel _model;
		private Font _font;
		private Brush _brush;
		private Pen _pen;
		private bool _selectedOnly;
		private static readonly string SPACING = "X"; // gives nice space between cells

		private int[] _columnWidths;

		private LList<CrossRefNode> _nodes;

		/// <summary>
		/// Destructor. Explicitly release graphic device context objects 
		/// </summary>
		~CrossRefPainter()
		{
			// release resources
			if (_pen != null)
			{
				_pen.Dispose();
			}
			// release references
			_font = null;
			_brush = null;
			_pen = null;
		}
		/// <summary>
		/// Kept between PrintPage calls. It moves on only after a node is drawn, so a node that
		/// didn't fit is tried first on the next page.
		/// </summary>
		private int _current; // index of the next printable node cell
	}
}
