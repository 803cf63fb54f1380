/*
 * Draws an arrow in the margin on the current statement's line, or on the last buffer line when
 * the statement is the implicit return. The arrow is yellow when that frame is the top of the call
 * stack and green when it is a lower frame.
 */
using System;

using System.Drawing;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal class CurrentStatementMarginExtension : CurrentStatementExtension
	{
		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
			if (_bHasCurrentStatement && _bIsOnStackTop &&
				(_nCurrentLine == nPhysicalLine || (_bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount-1)))
			{
				// mx and my are the top-left corner of an 8x8 box, scaled by the zoom and centred
				// in the margin cell. For example, zoom 1, nStart 0, nEnd 20, y 0 and line height
				// 16 give mx 6 and my 4.
				int mx = (nStart + nEnd) / 2 - ApplyZoomFactor(4);
				int my = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - ApplyZoomFactor(4);
				// Eight points trace a right-pointing arrow: a shaft from x 0 to 4 between y 2 and
				// 6, then a head from x 4 to the tip at (8, 4). The last point repeats the first
				// to close the outline; with the example above, the tip lands at (14, 8).
				Point[] arrow = new Point[8];
				arrow[0] = new Point(mx + ApplyZoomFactor(0), my + ApplyZoomFactor(2));
				arrow[1] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(2));
				arrow[2] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(0));
				arrow[3] = new Point(mx + ApplyZoomFactor(8), my + ApplyZoomFactor(4));
				arrow[4] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(8));
				arrow[5] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(6));
				arrow[6] = new Point(mx + ApplyZoomFactor(0), my + ApplyZoomFactor(6));
				arrow[7] = new Point(mx + ApplyZoomFactor(0), my + ApplyZoomFactor(2));
				g.FillPolygon(Brushes.Yellow, arrow);
				g.DrawPolygon(Pens.Black, arrow);
			}
			else if (_bHasCurrentStatement &&
				(_nCurrentLine == nPhysicalLine || (_bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount-1)))
			{
				int mx = (nStart + nEnd) / 2 -  ApplyZoomFactor(4);
				int my = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - ApplyZoomFactor(4);
				Point[] arrow = new Point[8];
				arrow[0] = new Point(mx + ApplyZoomFactor(0), my + ApplyZoomFactor(2));
				arrow[1] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(2));
				arrow[2] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(0));
				arrow[3] = new Point(mx + ApplyZoomFactor(8), my + ApplyZoomFactor(4));
				arrow[4] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(8));
				arrow[5] = new Point(mx + ApplyZoomFactor(4), my + ApplyZoomFactor(6));
				arrow[6] = new Point(mx + ApplyZoomFactor(0), my + ApplyZoomFactor(6));
				arrow[7] = new Point(mx + ApplyZoomFactor(0), my + ApplyZoomFactor(2));
				g.FillPolygon(Brushes.Green, arrow);
				g.DrawPolygon(Pens.Black, arrow);
			}
		}
	}

}
