using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Provides printing functionality for the crossreferenceview.
	/// </summary>
	internal class CrossRefPainter : IPrintPainter
	{
		/// <summary>
		/// Creates a new instance of this type.
		/// </summary>
		/// <param name="model">The model whose contents are to be painted</param>
		/// <param name="font">The font to be used for painting</param>
		/// <param name="brush">The used to paint</param>
		/// <param name="bSelectionOnly">If true, only selected items will be printed</param>
		public CrossRefPainter(CrossRefModel model, Font font, Brush brush, bool bSelectionOnly)
		{
			this._model = model;
			this._font = font;
			this._brush = brush;
			// The painter owns this pen and hands the same instance to every row.
			// CrossRefNode.Print switches it to dotted and back, so the header line is drawn
			// solid.
			this._pen = new Pen(_brush);
			this._bSelectionOnly = bSelectionOnly;
		}
		#region Print implementation functionality
		/// <summary>
		/// Computes the widths once, and they are reused on every page. Each width is the widest of
		/// the header and all printed entries, so every page gets the same column layout. Only
		/// selected entries count when printing the selection.
		/// </summary>
		private void ComputeColumnWidths(Graphics g, Rectangle pageRect)
		{
            this._alColumnWidths = new LList<int>();
            int totalLength = 0;
			for(int i = 0; i < _model.ColumnCount; i++)
			{
				// The comment column gets width zero, so the header and row loops skip it. Rows
				// draw the comment on its own line beneath the cells instead.
				if (i == CrossRefNode.COLIDX_COMMENT)
				{
					this._alColumnWidths.Add(0);
				}
				else
				{
                    // The appended "X" adds roughly one character of padding so neighbouring
                    // columns do not touch.
                    string header = _model.GetColumnName(i) + "X";
					int maxLength = g.MeasureString(header, _font, int.MaxValue).ToSize().Width;

					for(int j = 0; j < _model.ChildCount; j++)
					{
						if (!_bSelectionOnly || _model.IsSelected(j))
						{
                            CrossRefNode child = _model.GetChild(j) as CrossRefNode;
							string val = child.GetStringValue(i, false) + "X";
							int curLength = g.MeasureString(val, _font, int.MaxValue).ToSize().Width;
							if (curLength > maxLength)
								maxLength = curLength;
						}
					}
					this._alColumnWidths.Add(maxLength);
                    totalLength += maxLength;
				}
			}
			

            // now we want to limit the maximal summmed up column widths to the
            // max page width; therefore if we exceed the limit, we reduce
            // the width of the columns until the limit is reached
            if(totalLength < pageRect.Width)
                return;
            // Removes one pixel at a time from the currently widest column, and ties go to the
            // lowest index. Example: widths 100, 300 and 200 on a 500-pixel page give an excess of
            // 100. Only the 300 column shrinks, ending at 100, 200 and 200.
            for (int toGo = totalLength - pageRect.Width; toGo > 0; toGo--)
            {
                // find the column which is currently the largest; of this
                // column, we reduce the width
                int idxLargeCol = 0;
                int largestColWidth = 0;
                for (int j = 0; j < _alColumnWidths.Count; j++)
                {
                    if (_alColumnWidths[j] > largestColWidth)
                    {
                        largestColWidth = _alColumnWidths[j];
                        idxLargeCol = j;
                    }
                }
                _alColumnWidths[idxLargeCol] = _alColumnWidths[idxLargeCol] - 1;
            }
		}

        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            // The widths are measured against the first page's rectangle and kept for all later
            // pages.
            if (this._alColumnWidths == null)
                ComputeColumnWidths(g, pageRect);

            // do header here
            nConsumedHeight = 0;
            int nCurrentY = pageRect.Top;
            // The header is repeated on every page, and rows start below it.
            nConsumedHeight += PrintHeader(g, pageRect);
            nCurrentY += nConsumedHeight;

            bool bIsFirstLine = true;
            // _iCurrentEntry survives between calls, so the next page resumes with the entry that
            // did not fit.
            while (_iCurrentEntry < _model.ChildCount)
            {
                if (_bSelectionOnly && !_model.IsSelected(_iCurrentEntry)) // skip not-selected
                {
                    _iCurrentEntry++;
                    continue;
                }

                CrossRefNode node = _model.GetChild(_iCurrentEntry) as CrossRefNode;
                // The row rectangle is limited to the height still free on this page. Print uses
                // that height to decide whether the row fits.
                Rectangle myOutRect = new Rectangle(pageRect.X, nCurrentY, pageRect.Width, pageRect.Height - nConsumedHeight);
				
				
				int nHeightConsumedByProcess = node.Print(g, myOutRect, _font, _brush, _pen, _alColumnWidths);
				if (nHeightConsumedByProcess < 0) //  page full.
				{
					// If not even the first row fits on a fresh page, another page would fail the
					// same way. Returning false stops printing here. Returning true requests
					// another page.
					if (bIsFirstLine) // even the first line don't fit in page => skip
						return false;
					else // print remaining child in next page
						return true;
				}

                _iCurrentEntry++;
				nCurrentY += nHeightConsumedByProcess;
				nConsumedHeight += nHeightConsumedByProcess;

				bIsFirstLine = false;
            }

            return false; // all children printed
        }

		/// <summary>
		/// Prints the header of the crossrefview.
		/// </summary>
		/// <param name="g">The graphics context to use for printing</param>
		/// <param name="pageRect">The size of the drawing area</param>
		/// <returns>The height consumed by the header</returns>
		private int PrintHeader(Graphics g, Rectangle pageRect)
		{
            // Holds the tallest header cell, measured with wrapping at each column width.
            int nHeight = 0; // every row must have the same height das for the time being assuming with standard comment this is not changeable

            int nCurrentX = pageRect.X;
            for(int i = 0; i < this._alColumnWidths.Count; i++)
            {
                int nCurrentWidth = this._alColumnWidths[i];

                if (nCurrentWidth != 0)
                {
					string curText = _model.GetColumnName(i);
					int curHeight = g.MeasureString(curText, this._font, nCurrentWidth).ToSize().Height;
					if(curHeight > nHeight)
						nHeight = curHeight;
					Rectangle curRect = new Rectangle(nCurrentX, pageRect.Y, nCurrentWidth, pageRect.Height);
					g.DrawString(curText, this._font, this._brush, curRect);
                    nCurrentX += nCurrentWidth;
                }
            }

            // line under the head
            g.DrawLine(this._pen, 
                pageRect.X, pageRect.Y + nHeight + 5, 
                pageRect.X + pageRect.Width, pageRect.Y + nHeight + 5);

			// Leaves room for the rule drawn 5 pixels below the text plus a gap before the first
			// row.
			nHeight += 25;

            return nHeight;
		}

		#endregion

		#region Private member variables

		private CrossRefModel _model;

		private Font _font;
		private Brush _brush;
		private bool _bSelectionOnly;

		private int _iCurrentEntry = 0;
		private Pen _pen;

        private LList<int> _alColumnWidths;

		#endregion
	}
}
