/*
 * Paints one breakpoint circle per visible line in the editor margin, based on the first IBP entry
 * that GetActiveBreakpoints yields for that line. When BPMgr supplies a helper, the helper draws
 * the entry. Otherwise a dark red circle means enabled, and a light gray circle with a dark red
 * outline means disabled. A line with no entry gets a plain light gray circle, but only while
 * online and when IsValidBreakpointLine accepts that line.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class BreakpointMarginExtension : BreakpointExtension
  {
    public override void PaintValidLine (Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine (g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

      IBP breakpoint = null;
      // Only the first entry decides the look; further entries on the same line are not drawn.
      foreach (IBP bp in GetActiveBreakpoints (nPhysicalLine))
      {
        breakpoint = bp;
        break;
      }

      Point ptCenter = new Point ((nStart + nEnd) / 2, y + _textEditor.SynEdControl.TextArea.LineHeight / 2);
      // Example: a 16-pixel line height puts the center 8 pixels down and gives a radius of 5, so
      // the circle is 10 by 10.
      int nRadius = _textEditor.SynEdControl.TextArea.LineHeight / 2 - 3;
      Rectangle rectEllipse = new Rectangle (ptCenter.X - nRadius, ptCenter.Y - nRadius, nRadius * 2, nRadius * 2);
      IBPHelper breakpointHelper = APEnvironment.BPMgr.CreateBreakpointHelper ();
      if (breakpoint != null)
      {
        if (breakpointHelper != null)
        {
          breakpointHelper.PaintBreakpoint (breakpoint, g, rectEllipse);
        }
        else
        {
          if (breakpoint.IsEnabled)
          {
            g.FillEllipse (Brushes.DarkRed, rectEllipse);
            g.DrawEllipse (Pens.DarkRed, rectEllipse);
          }
          else
          {
            g.FillEllipse (Brushes.LightGray, rectEllipse);
            g.DrawEllipse (Pens.DarkRed, rectEllipse);
          }
        }
      }
      else
      {
        if ((_textEditor.OnlineState.OnlineApplication != Guid.Empty) && IsValidBreakpointLine (nPhysicalLine))
        {
          g.FillEllipse (Brushes.LightGray, rectEllipse);
        }
      }
    }
  }
}
