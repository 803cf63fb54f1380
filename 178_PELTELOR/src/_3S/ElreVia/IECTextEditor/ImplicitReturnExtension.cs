/*
 * While an application is online, draws a RETURN label after the end of the last buffer line to
 * stand for the implicit return statement. It reuses its base's current-statement cache to color
 * the label yellow when execution is at the implicit return. Otherwise it asks BPMgr directly
 * whether an IBP entry sits at the implicit return position, and colors the label light coral if
 * that entry is enabled or light gray if not. Besides the base's current-statement event, it
 * listens to the breakpoint set, cleared and changed events, and each one reruns the base
 * Invalidate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;
using System.Diagnostics;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class ImplicitReturnExtension : CurrentStatementExtension
  {
    #region public methods

    public override void Initialize (IECTextEditor textEditor)
    {
      base.Initialize (textEditor);
      APEnvironment.BPMgr.BreakpointSet += new BPEventHandler (OnBreakpointSet);
      APEnvironment.BPMgr.BreakpointCleared += new BPEventHandler (OnBreakpointCleared);
      APEnvironment.BPMgr.BreakpointChanged += new BPEventHandler (OnBreakpointChanged);
    }

    public override void Uninitialize ()
    {
      base.Uninitialize ();
      APEnvironment.BPMgr.BreakpointSet -= new BPEventHandler (OnBreakpointSet);
      APEnvironment.BPMgr.BreakpointCleared -= new BPEventHandler (OnBreakpointCleared);
      APEnvironment.BPMgr.BreakpointChanged -= new BPEventHandler (OnBreakpointChanged);
    }

    public override void PaintValidLine (Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine (g, nScreenLine, nPhysicalLine, nStart, nEnd, y);

      if (_textEditor.OnlineState.OnlineApplication != Guid.Empty)
      {
        if (nPhysicalLine == _textEditor.SynEdControl.Buffer.LineCount - 1)
        {
          int lineEndOffset = _textEditor.SynEdControl.Buffer.GetLineEndOffset (nPhysicalLine);
          // The label starts at the x of the line's end offset, so it sits right after the last
          // character.
          int x = ((Point)_textEditor.SynEdControl.OffsetToXY (nPhysicalLine, lineEndOffset)).X;
          bool isCurrentStatement = _bHasCurrentStatement && _bImplicitReturn;
          bool isBreakpointEnabled;
          bool hasBreakpoint = IsBreakpointOnImplicitReturn (out isBreakpointEnabled);

          // Precedence is current statement first, then breakpoint, then plain gray. A disabled
          // entry keeps the light gray fill but gets the darker coral outline and text, which sets
          // it apart from a line with no entry.
          Color color = Color.LightGray;
          Color darkColor = ControlPaint.Dark (color);
          if (isCurrentStatement)
          {
            color = Color.Yellow;
            darkColor = ControlPaint.Dark (color);
          }
          else
          {
            if (hasBreakpoint)
            {
              color = isBreakpointEnabled ? Color.LightCoral : Color.LightGray;
              darkColor = ControlPaint.Dark (Color.LightCoral);
            }
          }

          // The font is three quarters of the editor font size, and the label is centered
          // vertically in the row. For example, a line height of 16 and a text height of 10 place
          // it 3 pixels down.
          using (Font font = new Font (FontFamily.GenericSansSerif, 0.75f * OptionsHelper.FontSize))
          using (Brush brush = new SolidBrush (color))
          using (Brush darkBrush = new SolidBrush (darkColor))
          using (Pen darkPen = new Pen (darkColor))
          {
            Size sizeString = g.MeasureString ("RETURN", font, -1).ToSize ();
            Rectangle rectangleString = new Rectangle (x, y + (_textEditor.SynEdControl.TextArea.LineHeight - sizeString.Height) / 2, sizeString.Width + 1, sizeString.Height);
            g.FillRectangle (brush, rectangleString);
            g.DrawRectangle (darkPen, rectangleString);
            g.DrawString ("RETURN", font, darkBrush, rectangleString);
          }
        }
      }
    }

    #endregion

    #region private methods

    /// <summary>
    /// Queries BPMgr on every call, with no caching. Returns true for the first entry whose
    /// position equals the implicit return position and reports that entry's enabled state. Returns
    /// false when no implicit return exists or no entry matches.
    /// </summary>
    private bool IsBreakpointOnImplicitReturn (out bool bEnabled)
    {
      bEnabled = false;
      IBP[] breakpoints = APEnvironment.BPMgr.GetBreakpoints (_textEditor.OnlineState.OnlineApplication,
        _textEditor.ProjectHandle,
        _textEditor.ObjectGuid,
        _textEditor.OnlineState.InstancePath);
      Debug.Assert (breakpoints != null);

      long position;
      int length;
      if (!APEnvironment.BPMgr.GetImplicitReturnPosition (_textEditor.ProjectHandle, _textEditor.ObjectGuid, out position, out length))
        return false;

      foreach (IBP breakpoint in breakpoints)
      {
        if (breakpoint.Position == position)
        {
          bEnabled = breakpoint.IsEnabled;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Invalidate re-queries the current statement and, while online, repaints the margin and text
    /// area, which also redraws this label with the new breakpoint state.
    /// </summary>
    private void OnBreakpointSet (object sender, BPEventArgs e)
    {
      Invalidate ();
    }

    private void OnBreakpointCleared (object sender, BPEventArgs e)
    {
      Invalidate ();
    }

    private void OnBreakpointChanged (object sender, BPEventArgs e)
    {
      Invalidate ();
    }

    #endregion
  }
}
