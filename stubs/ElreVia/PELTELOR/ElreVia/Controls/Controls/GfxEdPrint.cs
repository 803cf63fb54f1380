// Stand-in of the host (IDE core) type GfxEdPrint: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Prints the cells of a graphic editor control page by page (each page shows the next band of the drawing area, as high as the page).</summary>
    public class GfxEdPrint
    {
        readonly GfxControl _control;
        int _nPrinted;

        public GfxEdPrint(GfxControl control)
        {
            _control = control ?? throw new ArgumentNullException("control");
        }

        /// <summary>How many pages the cells take on pages of that size, and the first page still to print.</summary>
        public void GetPageCount(Rectangle thisPage, Rectangle fullPage, out int nTotalPages, out int nFirstPage)
        {
            int nHeight = Math.Max(1, fullPage.Height);
            nTotalPages = Math.Max(1, (_control.ContentSize.Height + nHeight - 1) / nHeight);
            nFirstPage = _nPrinted / nHeight;
        }

        /// <summary>Prints the next band into the page's rectangle; true when more follows.</summary>
        public bool PrintPage(Graphics g, Rectangle page, out int nConsumedHeight)
        {
            int nTotal = _control.ContentSize.Height;
            var state = g.Save();
            g.SetClip(page);
            g.TranslateTransform(page.X, page.Y - _nPrinted);
            _control.PaintCells(g, new Rectangle(0, _nPrinted, page.Width, page.Height));
            g.Restore(state);
            nConsumedHeight = Math.Min(page.Height, Math.Max(0, nTotal - _nPrinted));
            _nPrinted += page.Height;
            return _nPrinted < nTotal;
        }
    }
}
