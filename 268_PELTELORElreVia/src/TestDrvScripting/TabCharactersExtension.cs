namespace PELTELOR.ElreVia.TestDrvScripting
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.Controls.Controls;

    /// <summary>
    /// Exchange tab characters with symbols visible
    /// </summary>
    internal class TabCharactersExtension:TextAreaExtension
    {
        private SynEdControl _syned;
        private float _fHeight;

        private const float ARROW_HEAD_OFFSET = 5f;
        private const float BORDER_OFFSET = 2f;

        public TabCharactersExtension(SynEdControl syned)
        {
            this._syned = syned;
            // The height is captured once at construction; later changes to the line height are
            // not picked up.
            this._fHeight = syned.TextArea.LineHeight * 0.5f;
        }

        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
            string stLine = this._syned.Buffer.GetLineText(nPhysicalLine);
            // Scans the whole physical line, ignoring nStart and nEnd.
            for (int iCharPos = 0; iCharPos < stLine.Length; iCharPos++)
            {
                if (stLine[iCharPos] == '\t')
                {
                    //get position of tab in line
                    PointF stArrowBeginPos = _syned.OffsetToXY(nPhysicalLine, iCharPos);
                    // The arrow spans the tab's on-screen width minus a 2-pixel gap on each side.
                    float fXBegin = stArrowBeginPos.X + BORDER_OFFSET;   // set some border next to line border for each side

                    PointF stArrowEndPos = _syned.OffsetToXY(nPhysicalLine, iCharPos + 1);
                    float fXEnd = stArrowEndPos.X - BORDER_OFFSET;

                    // Half the line height puts the arrow at the vertical middle of the line.
                    float fYOffset = y + _fHeight;                      // paint lines to the bottom of line

                    using (Pen stPen = new Pen(Brushes.Orange))     //tab color
                    {
                        g.DrawLine(stPen, fXBegin, fYOffset, fXEnd, fYOffset);
                        g.DrawLine(stPen, fXEnd, fYOffset, fXEnd - ARROW_HEAD_OFFSET, fYOffset - ARROW_HEAD_OFFSET);    //upper part of <
                        g.DrawLine(stPen, fXEnd, fYOffset, fXEnd - ARROW_HEAD_OFFSET, fYOffset + ARROW_HEAD_OFFSET);    //lower part of <
                    }
                }
            }
        }
    }

}
