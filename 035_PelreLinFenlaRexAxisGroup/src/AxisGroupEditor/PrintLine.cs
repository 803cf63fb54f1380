/*
 * Prints one line made of an optional indent, a key and a value, measured and drawn with GDI+
 * inside a page rectangle. Print returns the height used. It returns -1 and draws nothing when the
 * line would cross the page bottom, which AxisGroupPrintPainter treats as a page break.
 */
using System;
using System.Drawing;
using PelreLin.FenlaRex.AxisGroup.Itf;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
  public class PrintLine : IPrintLine
  {
    private readonly string _stKey;
    private readonly string _stValue;
    private readonly string _stIndentText;

    public PrintLine(string stKey, string stValue, string stIndentText)
    {
      this._stKey = stKey;
      this._stValue = stValue;
      this._stIndentText = stIndentText;
    }

    /// <summary>
    /// Key-only line with an empty value and no indent.
    /// </summary>
    public PrintLine(string stKey)
      : this(stKey, "", "")
    {
    }

    public int Print(Graphics g, Rectangle pageRect, Font font, Brush brush)
    {
      int y = pageRect.Top;
      int nIndentWidth = 0;
      // The indent text is only measured for its width and never drawn.
      if (this._stIndentText != "")
        nIndentWidth = g.MeasureString(this._stIndentText, font, pageRect.Width).ToSize().Width;
      int width = pageRect.Width - nIndentWidth;
      int nKeyWidth = 0;
      int nLineHeight;
      if (this._stKey != "")
      {
        Size size = g.MeasureString(this._stKey, font, width).ToSize();
        // The value is measured in the width left after the key, and the line takes the taller of
        // the two. Example: key 20 high, value wrapping to 40, so the line height is 40.
        nLineHeight = Math.Max(size.Height, g.MeasureString(this._stValue, font, width - size.Width).ToSize().Height);
        nKeyWidth = size.Width;
      }
      else
      {
        Size size = g.MeasureString(this._stValue, font, width).ToSize();
        nLineHeight = size.Height;
      }
      if (y + nLineHeight > pageRect.Bottom)
        return -1;
      // The rectangle starts after the indent. The key is drawn first, then the rectangle shifts
      // by the key's width so the value follows it on the same line.
      Rectangle rectangle = new Rectangle(pageRect.X + nIndentWidth, y, pageRect.Width - nIndentWidth, nLineHeight);
      if (this._stKey != string.Empty)
      {
        g.DrawString(this._stKey, font, brush, (RectangleF) rectangle);
        rectangle.X += nKeyWidth;
        rectangle.Width -= nKeyWidth;
      }
      if (this._stValue != string.Empty)
        g.DrawString(this._stValue, font, brush, (RectangleF) rectangle);
      return nLineHeight;
    }
  }
}
