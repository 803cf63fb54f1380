// Written for this build: one page of a print run recorded into an EMF file (the part is a fragment of the print engine plug-in; DocumentProjectPrintDocument keeps its own private copy).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// The content area of one page, recorded into a temporary metafile in tenths of a millimetre (as the print
    /// document draws it into the page later). A print painter fills it until it needs the next page.
    /// </summary>
    internal sealed class RecordedPage
    {
        readonly string _metafilePath;
        Metafile _metafile;
        Graphics _graphics;

        public RecordedPage(Graphics referenceGraphics, Rectangle contentRect)
        {
            if (referenceGraphics == null)
                throw new ArgumentNullException("referenceGraphics");
            _metafilePath = Common.GetTempEmfFileName();
            IntPtr hdc = referenceGraphics.GetHdc();
            try
            {
                var frame = new Rectangle(contentRect.X * 10, contentRect.Y * 10, contentRect.Width * 10, contentRect.Height * 10);
                _metafile = new Metafile(_metafilePath, hdc, frame, MetafileFrameUnit.GdiCompatible, EmfType.EmfOnly);
            }
            finally
            {
                referenceGraphics.ReleaseHdc(hdc);
            }
            _graphics = Graphics.FromImage(_metafile);
            _graphics.PageUnit = GraphicsUnit.Millimeter;
            _graphics.PageScale = 0.1f;
        }

        public string MetafilePath
        {
            get { return _metafilePath; }
        }

        /// <summary>Lets the painter fill the page; true when it has more to print on a next page.</summary>
        public bool Print(IPrintPainterEx painter, PrintContext context, Rectangle contentRect)
        {
            context.FullPageRect = contentRect;
            context.ThisPageRect = contentRect;
            context.Graphics = _graphics;
            int nConsumedHeight;
            return painter.PrintPage(context, out nConsumedHeight);
        }

        public void Save()
        {
            _graphics.Dispose();
            _graphics = null;
            _metafile.Dispose();
            _metafile = null;
        }
    }
}
