using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core; // this build: Set<T>

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// A G code program
	/// </summary>
	public class GProgram
	{
		private List<GSentence> m_sentences;
        private int m_iNumLines;
		private List<GMessage> m_messages;
        private IList<GVarRef> m_usedVars;
        private Set<int> m_varLines;
		private IList<string> m_usedStrings;

		/// <summary>C'tor</summary>
		public GProgram(List<GSentence> sentences, int iNumLines, List<GMessage> messages, 
            IList<GVarRef> usedVars, Set<int> varLines, IList<string> usedStrings)
		{
			// All collections are stored without copying and exposed as they are, so GProgram
			// shows any change made to them by the caller.
			m_sentences = sentences;
            m_iNumLines = iNumLines;
			m_messages = messages;
            m_usedVars = usedVars;
            m_varLines = varLines;
			m_usedStrings = usedStrings;
        }

		/// <summary>Get the list of sentences</summary>
		/// <returns>A list of G code sentences</returns>
        public List<GSentence> Sentences
        {
            get { return m_sentences; }
        }

		/// <summary>Get the number of lines</summary>
        /// <returns>The count of lines in the source</returns>
        public int NumLines
        {
            get { return m_iNumLines; }
        }

		/// <summary>Get the list of messages</summary>
        /// <returns>A list of error messages generated while parsing the G code source</returns>
        public List<GMessage> Messages
        {
            get { return m_messages; }
        }

		/// <summary>Get a list of IEC variables that were recognized within the G code</summary>
        public IList<GVarRef> UsedIECVars
        {
            get { return m_usedVars; }
        }

		/// <summary>Get the list of strings that were found within the G code</summary>
		/// <returns>A list of strings</returns>
		public IList<string> UsedStrings
		{
			get { return m_usedStrings; }
		}

        /// <summary>Get the list of lines that contain variables</summary>
        /// <returns>A list of line offsets that contain variables</returns>
        public Set<int> IECVarLines
        {
			get { return m_varLines; }
        }
    }
}
