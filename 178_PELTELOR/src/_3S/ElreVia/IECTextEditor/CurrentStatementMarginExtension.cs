/*
 * Draws an arrow in the margin on the current statement's line, or on the last buffer line when
 * the statement is the implicit return. The arrow is yellow when _bIsOnStackTop is set and green
 * otherwise, and it is drawn only while the statement belongs to this editor.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class CurrentStatementMarginExtension : CurrentStatementExtension
  {
    public override void PaintValidLine (Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine (g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      if ((_bHasCurrentStatement) && (_bIsOnStackTop))
      {
        if (_nCurrentLine == nPhysicalLine || (_bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount - 1))
        {
          // The arrow fits an 8 by 8 box centered in the margin cell. The points run from the
          // tail's upper left along the shaft to the tip at (x+8, y1+4) and back, closing at the
          // first point. Example: with nStart 0, nEnd 20 and line height 16, x is 6 and y1 is y+4.
          int x = (nStart + nEnd) / 2 - 4;
          int y1 = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - 4;
          Point[] points = new Point[8];
          points[0] = new Point (x, y1 + 2);
          points[1] = new Point (x + 4, y1 + 2);
          points[2] = new Point (x + 4, y1);
          points[3] = new Point (x + 8, y1 + 4);
          points[4] = new Point (x + 4, y1 + 8);
          points[5] = new Point (x + 4, y1 + 6);
          points[6] = new Point (x, y1 + 6);
          points[7] = new Point (x, y1 + 2);
          g.FillPolygon (Brushes.Yellow, points);
          g.DrawPolygon (Pens.Black, points);
        }
      }
      else
      {
        if (_bHasCurrentStatement)
        {
          if (_nCurrentLine == nPhysicalLine || (_bImplicitReturn && nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount - 1))
          {
            int x = (nStart + nEnd) / 2 - 4;
            int y1 = y + _textEditor.SynEdControl.TextArea.LineHeight / 2 - 4;
            Point[] points = new Point[8];
            points[0] = new Point (x, y1 + 2);
            points[1] = new Point (x + 4, y1 + 2);
            points[2] = new Point (x + 4, y1);
            points[3] = new Point (x + 8, y1 + 4);
            points[4] = new Point (x + 4, y1 + 8);
            points[5] = new Point (x + 4, y1 + 6);
            points[6] = new Point (x, y1 + 6);
            points[7] = new Point (x, y1 + 2);
            g.FillPolygon (Brushes.Green, points);
            g.DrawPolygon (Pens.Black, points);
          }
        }
      }
    }
  }
}
