/*
 * Prints an axis group as a list of lines spread over as many pages as needed. The constructor
 * builds every line at once: a header with the object's name, then kinematic and task lines from
 * each printer whose Match accepts the object. PrintPage draws from the current line downward and
 * stops at the first line that does not fit. It keeps that index so the next call resumes there.
 * The brush belongs to this painter and is released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PelreLin.FenlaRex.AxisGroup.Itf;
using PelreLin.FenlaRex.AxisGroup.Resources;
using PELTELOR.ElreVia.Core.Printing;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupEditor
{
  internal sealed class AxisGroupPrintPainter : IPrintPainterEx, IDisposable
  {
    private readonly IDiaAxisGroupObject _ag;
    private SolidBrush _brush;
    private readonly Font _font;
    private readonly List<IPrintLine> _lines;
    /// <summary>
    /// Index of the next line to print; it carries over from one PrintPage call to the next.
    /// </summary>
    private int _nCurrentLine;

    public AxisGroupPrintPainter(IDiaAxisGroupObject ag, Font f)
    {
      this._ag = ag;
      this._font = f;
      this._brush = new SolidBrush(Color.Black);
      this._lines = this.CreateLines();
      this._nCurrentLine = 0;
    }

    public void Dispose()
    {
      if (this._brush == null)
        return;
      this._brush.Dispose();
      this._brush = (SolidBrush) null;
    }

    /// <summary>
    /// Returns true while lines remain. Example: page height 100 and three lines of 40 each. The
    /// first two fit, using 80; the third gets a 20-high rectangle, PrintLine returns -1, and the
    /// call returns true with 80 consumed. The next call starts with the third line.
    /// </summary>
    public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
    {
      nConsumedHeight = 0;
      int y = ctx.ThisPageRect.Top;
      while (this._nCurrentLine < this._lines.Count)
      {
        // The height shrinks by what is already used, so the rectangle's bottom stays at the page
        // bottom while its top moves down.
        Rectangle pageRect = new Rectangle(ctx.ThisPageRect.X, y, ctx.ThisPageRect.Width, ctx.ThisPageRect.Height - nConsumedHeight);
        int nLineHeight = this._lines[this._nCurrentLine].Print(ctx.Graphics, pageRect, this._font, (Brush) this._brush);
        // A negative height means the line did not fit; the index stays put so the line is retried
        // on the next page.
        if (nLineHeight < 0)
          return true;
        ++this._nCurrentLine;
        y += nLineHeight;
        nConsumedHeight += nLineHeight;
      }
      return false;
    }

    private List<IPrintLine> CreateLines()
    {
      List<IPrintLine> lines = new List<IPrintLine>()
      {
        (IPrintLine) new PrintLine(Resource.DELTA_AXIS_GROUP, this._ag.MetaObject.Name, Utility.Indent(0))
      };
      // Every matching printer appends its kinematic lines, then its task lines.
      foreach (IDiaKinematicPrinter printer in this.KinematicPrinters)
      {
        if (printer.Match(this._ag.MetaObject.ProjectHandle, this._ag.MetaObject.ObjectGuid))
        {
          lines.AddRange(printer.CreateLinesKinematic(this._ag.Kinematic));
          lines.AddRange(printer.CreateLinesTask(this._ag.Task));
        }
      }
      return lines;
    }

    private IEnumerable<IDiaKinematicPrinter> KinematicPrinters
    {
      get
      {
        return APEnvironment.KinematicPrinters;
      }
    }
  }
}
