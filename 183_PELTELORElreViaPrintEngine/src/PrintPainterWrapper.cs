/*
 * Adapts either an old-style IPrintPainter or an IPrintPainterEx to IPrintPainterEx, so page code
 * needs to handle only one interface.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    internal class PrintPainterWrapper : PELTELOR.ElreVia.Core.Printing.IPrintPainterEx
    {
        private PELTELOR.ElreVia.Core.Printing.IPrintPainter _pp;
        private IPrintPainterEx _ppex;

        public PrintPainterWrapper(PELTELOR.ElreVia.Core.Printing.IPrintPainter pp)
        {
            if (pp == null)
            {
                throw new ArgumentNullException("pp");
            }
            _pp = pp;
        }

        public PrintPainterWrapper(IPrintPainterEx ppex)
        {
            if (ppex == null)
            {
                throw new ArgumentNullException("ppex");
            }
            _ppex = ppex;
        }

        #region IPrintPainterEx Members

        /// <summary>
        /// Each constructor sets exactly one field. An old-style painter receives only the
        /// context's Graphics and ThisPageRect, while an Ex painter gets the whole context.
        /// </summary>
        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            if (_pp != null)
            {
                return _pp.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
            }
            else if (_ppex != null)
            {
                return _ppex.PrintPage(ctx, out nConsumedHeight);
            }
            System.Diagnostics.Debug.Fail("Should never come here.");
            nConsumedHeight = 0;
            return false;
        }

        #endregion
    }
}
