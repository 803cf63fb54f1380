// Stand-in of the host (IDE core) type QuickTipData: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>What a quick tip of the text editor shows: header lines, then one line per parameter.</summary>
    public class QuickTipData
    {
        readonly List<QuickTipHeaderLine> _headerLines = new List<QuickTipHeaderLine>();
        readonly List<QuickTipParameterLine> _parameterLines = new List<QuickTipParameterLine>();

        public void AddHeaderLine(QuickTipHeaderLine line)
        {
            _headerLines.Add(line);
        }

        public void AddParameterLine(QuickTipParameterLine line)
        {
            _parameterLines.Add(line);
        }

        public IList<QuickTipHeaderLine> HeaderLines
        {
            get { return _headerLines.AsReadOnly(); }
        }

        public IList<QuickTipParameterLine> ParameterLines
        {
            get { return _parameterLines.AsReadOnly(); }
        }
    }
}
