/*
 * Holds one diagnostic message as a fixed severity, text and source position, set once in the
 * constructor; VH.CheckVisuAdditionalElements creates these to report problems with visu elements.
 */
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class CMsg : IMsg
    {
        private ELogSeverity m_Severity;
        private string m_stMessage;
        private ISourcePos m_Position;

        /// <summary>
        /// No checks are made here, so the message text and the position may be null if callers
        /// pass null.
        /// </summary>
        public CMsg(ELogSeverity severity, string stMessage, ISourcePos position)
        {
            this.m_Severity = severity;
            this.m_stMessage = stMessage;
            this.m_Position = position;
        }

        public ELogSeverity Severity
        {
            get { return m_Severity; }
        }

        public string Message
        {
            get { return m_stMessage; }
        }

        public ISourcePos Position
        {
            get { return m_Position; }
        }
    }
}
