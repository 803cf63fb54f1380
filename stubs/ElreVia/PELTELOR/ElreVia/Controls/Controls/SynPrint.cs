// Stand-in of the host (IDE core) type SynPrint: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Prints coloured text chunks page by page: the lines from the first to the last line given,
    /// each chunk in the style of its token id.
    /// </summary>
    public class SynPrint
    {
        readonly Dictionary<int, List<SynPrintChunk>> _lines;
        readonly Properties _properties;
        readonly int _nLastLine;
        int _nNextLine;

        public SynPrint(SynPrintChunk[] chunks, Properties properties, int nFirstLine, int nLastLine)
        {
            _lines = (chunks ?? new SynPrintChunk[0]).GroupBy(c => c.Line).ToDictionary(g => g.Key, g => g.ToList());
            _properties = properties ?? new Properties();
            _nNextLine = nFirstLine;
            _nLastLine = nLastLine;
        }

        /// <summary>Prints the next lines that fit into the page; true while lines are left for a further page.</summary>
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            nConsumedHeight = 0;
            using (Font font = new Font(_properties.Font, _properties.FontSize))
            {
                int nLineHeight = Math.Max(1, font.Height);
                while (_nNextLine <= _nLastLine && nConsumedHeight + nLineHeight <= pageRect.Height)
                {
                    float x = pageRect.Left;
                    List<SynPrintChunk> chunks;
                    if (_lines.TryGetValue(_nNextLine, out chunks))
                    {
                        foreach (SynPrintChunk chunk in chunks)
                        {
                            if (chunk.Text == "\r\n")
                                continue;
                            SyntaxStyle style = _properties.SyntaxStyles[chunk.Id];
                            using (Font chunkFont = new Font(font, style != null ? style.FontStyle : FontStyle.Regular))
                            using (Brush brush = new SolidBrush(style != null ? style.ForegroundColor : Color.Black))
                            {
                                g.DrawString(chunk.Text, chunkFont, brush, x, pageRect.Top + nConsumedHeight, StringFormat.GenericTypographic);
                                x += g.MeasureString(chunk.Text, chunkFont, PointF.Empty, StringFormat.GenericTypographic).Width;
                            }
                        }
                    }
                    nConsumedHeight += nLineHeight;
                    _nNextLine++;
                }
            }
            return _nNextLine <= _nLastLine;
        }
    }
}
