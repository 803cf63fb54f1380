/*
 * Highlights the source range of each active breakpoint on a painted line: filled light coral when
 * enabled, outlined in red when disabled.
 */
using System.Drawing;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
	internal class BreakpointTextAreaExtension : BreakpointExtension
	{
		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
			// A value of -1 means each breakpoint's own length sets the range end; with
			// localization active, the line's end offset is added to the breakpoint offset
			// instead.
			int lenOfPhysicalLine = -1;
			if (_textEditor != null && _textEditor.LocalizationActive)
				lenOfPhysicalLine = _textEditor.GetTextDocument(false).GetLineEndOffset(nPhysicalLine);			
			foreach (IBP bp in GetActiveBreakpoints(nPhysicalLine))
			{
				long nIECObjectID;
				short nOffset;
				PositionHelper.SplitPosition(bp.Position, out nIECObjectID, out nOffset);
				// Only X is taken from the offset mapping; the row comes from y and the line
				// height.
				int start = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, nOffset).X;
				int end = _textEditor.SynEdControl.OffsetToXY(nPhysicalLine, nOffset + (lenOfPhysicalLine >= 0 ? lenOfPhysicalLine : bp.Length)).X;
				if (bp.IsEnabled)
					g.FillRectangle(Brushes.LightCoral, start, y, end - start, _textEditor.SynEdControl.TextArea.LineHeight);
				else
					g.DrawRectangle(Pens.Red, start, y, end - start, _textEditor.SynEdControl.TextArea.LineHeight);
			}		
		}
	}
}
