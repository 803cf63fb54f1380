using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.TestDriverScripting {
    /// <summary>
    /// Editor extension that draws an orange arrow over every tab character so tabs can be told
    /// apart from spaces in scripts.
    /// </summary>
    internal class TabCharactersExtension : TextAreaExtension {

        private SynEdControl _syned;
        private float _fHeight;

        private const float ARROW_HEAD_OFFSET = 5f;
        private const float BORDER_OFFSET = 2f; 
        
        public TabCharactersExtension(SynEdControl syned) {
            _syned = syned;
            // Line height is read once here; a later font size change leaves the arrow at the old
            // half height until a new extension is created.
            _fHeight = syned.TextArea.LineHeight * 0.5f;
        }

        /// <summary>
        /// Draws over the whole physical line, not only the nStart to nEnd range.
        /// </summary>
        public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y) {
            string stLine = _syned.Buffer.GetLineText(nPhysicalLine);

            //run through each character of the line
            for (int i = 0; i < stLine.Length; i++) {
                if (stLine[i] == '\t') {
                    //x-coordinates of the tab's space on the screen, adjust with offset.
                    float fXLeft = _syned.OffsetToXY(nPhysicalLine, i).X + BORDER_OFFSET;
                    // The arrow spans from the tab's left edge to the next character's left edge,
                    // shrunk by 2 pixels on each side, so a wide tab gets a long shaft.
                    float fXRight = _syned.OffsetToXY(nPhysicalLine, i + 1).X - BORDER_OFFSET;
                    //y-coordinate to draw the arrow on the screen, half the height of the line.
                    float fY = y + _fHeight;

                    // A new pen is made and disposed for every tab in the line.
                    using (Pen pen = new Pen(Brushes.Orange)) {
                        g.DrawLine(pen, fXLeft, fY, fXRight, fY);
                        //the upper part of the arrow
                        g.DrawLine(pen, fXRight, fY, fXRight - ARROW_HEAD_OFFSET, fY - ARROW_HEAD_OFFSET);
                        //the lower part of the arrow
                        g.DrawLine(pen, fXRight, fY, fXRight - ARROW_HEAD_OFFSET, fY + ARROW_HEAD_OFFSET);
                    }                    
                }
            }
        }
    }
}
