/*
 * Underlines compiler messages in the text area for each painted line, asking
 * MessageIndicationController for that line's indications. Errors are drawn in red, and warnings
 * are drawn in blue only when the line has no error. Precompile indications get a wavy line and
 * all others a double straight line. GetPoints clips an indication's offset range to the line and
 * converts it to the pixel coordinates that both drawing styles use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class MessageIndicationTextAreaExtension : TextAreaExtension
  {
    #region public methods
    private IECTextEditor _textEditor;

    public void Initialize (IECTextEditor textEditor)
    {
      if (textEditor == null)
        throw new ArgumentNullException ("textEditor");
      _textEditor = textEditor;
    }

    public void Uninitialize ()
    {
    }

    public override void PaintValidLine (Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine (g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      DrawMessageIndications (g, nPhysicalLine);
    }

    public override string GetToolTipText (int x, int y)
    {
      return base.GetToolTipText (x, y);
    }

    #endregion
    #region private methods

    private void DrawMessageIndications (Graphics g, int physicalLine)
    {
      bool isErrorFound = false;
      IEnumerable<MessageIndication> messageIndications =
        _textEditor.MessageIndicationController.GetMessageIndications (physicalLine, delegate (MessageIndication p) { return (p.Severity == Severity.Error); });
      foreach (MessageIndication indication in messageIndications)
      {
        isErrorFound = true;
        if (indication.Precompile)
        {
          DrawWavyMessageIndication (g, Pens.Red, indication, physicalLine);
        }
        else
        {
          DrawLineMessageIndication (g, Pens.Red, indication, physicalLine);
        }
      }

      // If there are no errors on the line display warnings too.
      if (!isErrorFound)
      {
        // Warnings are looked up only when no error was found, so a line with an error never shows
        // blue marks.
        messageIndications =
          _textEditor.MessageIndicationController.GetMessageIndications (physicalLine, delegate (MessageIndication p) { return (p.Severity == Severity.Warning); });
        foreach (MessageIndication indication in messageIndications)
        {
          if (indication.Precompile)
          {
            DrawWavyMessageIndication (g, Pens.Blue, indication, physicalLine);
          }
          else
          {
            DrawLineMessageIndication (g, Pens.Blue, indication, physicalLine);
          }
        }
      }
    }

    /// <summary>
    /// Returns false when the clipped range is empty or its two ends fall on different screen rows,
    /// and the caller then draws nothing. Example: a line covering offsets 100 to 130 and a message
    /// at offset 120 with length 20 clip to 120..130.
    /// </summary>
    private bool GetPoints (int physicalLine, MessageIndication messageIndication, out int startX, out int endX, out int y)
    {
      startX = endX = y = 0;

      ITextDocument doc = _textEditor.GetTextDocument (false);
      int lineOffset = doc.GetLineStartOffset (physicalLine); // start offset of line

      // Document offsets are absolute, so the line's end offset is its start plus its length.
      int lineOffsetEnd = doc.GetLineStartOffset (physicalLine) + doc.GetLineLength (physicalLine); // end offset of line

      int errOffset = messageIndication.Offset; // start offset of error

      int errOffsetEnd = messageIndication.Offset + messageIndication.Length; // end offset of error

      int startOffset = Math.Max (lineOffset, errOffset); // start offset

      int endOffset = Math.Min (lineOffsetEnd, errOffsetEnd); // end offset

      // if any part of an error is on the line
      if (endOffset >= startOffset)
      {
        // Equal start and end still count as being on the line, so a zero-length message is drawn,
        // and the width is stretched further below.
        object objStart = _textEditor.SynEdControl.OffsetToXY (startOffset); // start point
        object objEnd = _textEditor.SynEdControl.OffsetToXY (endOffset); // end point

        if (objStart != null && objEnd != null)
        {
          Point start = (Point)objStart;
          Point end = (Point)objEnd;

          // if the error is on one line
          if (start.Y == end.Y)
          {
            startX = ((Point)objStart).X;
            endX = ((Point)objEnd).X;

            // Short spans are stretched to one line height in width; for example, a 3-pixel span
            // under a 16-pixel line becomes 16 pixels, so single-character messages stay visible.
            if ((endX - startX) < _textEditor.SynEdControl.TextArea.LineHeight)
            {
              endX = startX + _textEditor.SynEdControl.TextArea.LineHeight;
            }

            // The underline sits 2 pixels above the bottom of the line's row.
            y = ((Point)objStart).Y + _textEditor.SynEdControl.TextArea.LineHeight - 2;

            return true;
          }
        }
        else
        {
          return false;
        }
      }

      return false;
    }

    private void DrawWavyMessageIndication (Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
    {
      int startX, endX, y;
      if (GetPoints (physicalLine, messageIndication, out startX, out endX, out y))
      {
        // Each 4-pixel step draws a short up stroke and then a down stroke, making a zigzag
        // between y-1 and y+1; the last step can reach 2 pixels past endX.
        for (int x = startX; x < endX; x += 4)
        {
          g.DrawLine (pen, x, y, x + 1, y - 1);
          g.DrawLine (pen, x + 1, y - 1, x + 3, y + 1);
        }
      }
    }

    private void DrawLineMessageIndication (Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
    {
      int startX, endX, y;
      if (GetPoints (physicalLine, messageIndication, out startX, out endX, out y))
      {
        // Two lines at y-1 and y+1 span the same clipped width.
        g.DrawLine (pen, startX, y - 1, endX, y - 1);
        g.DrawLine (pen, startX, y + 1, endX, y + 1);
      }
    }
    #endregion
  }
}
