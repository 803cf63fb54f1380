/*
 * Holds a warning colour and a numeric limit, parsed from text, for a trend variable.
 */
namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class TrendVariableWarning : ITrendVariableWarning
    {
        private float m_fLimit;
        private int m_iColor;

        public TrendVariableWarning(string stLimit, int iColor)
        {
            m_iColor = iColor;
            // The parse result is ignored; Limit is whatever value the call leaves in m_fLimit.
            GH.TryParseWarningLimit(stLimit, out m_fLimit);
        }

        public int Color
        {
            get { return m_iColor; }
        }

        public float Limit
        {
            get { return m_fLimit; }
        }
    }
}
