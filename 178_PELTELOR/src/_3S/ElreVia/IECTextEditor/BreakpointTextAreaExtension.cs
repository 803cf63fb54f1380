/*
 * Highlights the exact text span of each IBP entry on a line in the text area. The position's
 * offset and the entry's Length give two x coordinates, and the span is filled light coral when
 * enabled and outlined in red when disabled.
 */
using System.Drawing;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class BreakpointTextAreaExtension : BreakpointExtension
  {
    public override void PaintValidLine (Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine (g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

      foreach (IBP bp in GetActiveBreakpoints (nPhysicalLine))
      {
        long lId;
        short shOffset;
        PositionHelper.SplitPosition (bp.Position, out lId, out shOffset);
        // Only the offset half of the position is used here, because nPhysicalLine already fixes
        // the line.
        int nX1 = ((Point)_textEditor.SynEdControl.OffsetToXY (nPhysicalLine, shOffset)).X;
        int nX2 = ((Point)_textEditor.SynEdControl.OffsetToXY (nPhysicalLine, shOffset + bp.Length)).X;
        if (bp.IsEnabled)
        {
          g.FillRectangle (Brushes.LightCoral, nX1, y, nX2 - nX1, _textEditor.SynEdControl.TextArea.LineHeight);
        }
        else
        {
          g.DrawRectangle (Pens.Red, nX1, y, nX2 - nX1, _textEditor.SynEdControl.TextArea.LineHeight);
        }
      }
    }
  }
}
