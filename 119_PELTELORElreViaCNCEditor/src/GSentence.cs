using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// A G code sentence: a list of G code elements terminated by a line end.
    /// </summary>
    [DebuggerDisplay("{GetDebugText()}")]
	public class GSentence
    {
		/// <summary>The sentence category</summary>
        public enum Category
        {
			/// <summary>G command</summary>
            G,
			/// <summary>M command</summary>
            M,
			/// <summary>Other command</summary>
			OTHER
        }

        private Category m_t;
        private int m_iVal;
        private bool m_bMode3D;
        private List<GElem> m_elems;

		/// <summary>C'tor</summary>
		/// <param name="t">G code type, see <see cref="Type">Type</see></param>
		/// <param name="iVal">The number of the G code, see <see cref="Value">Value</see></param>
		/// <param name="bMode3D">Operate on three axes</param>
		/// <param name="elems">a list of valid G code elements like <see cref="GWord">GWord</see>, terminated by a <see cref="GCodeNL">GCodeNL</see></param>
		public GSentence(Category t, int iVal, bool bMode3D, List<GElem> elems)
        {
            // Every sentence must end with a GCodeNL. SourceLine and Length depend on this and on
            // the list not being empty.
            Trace.Assert(elems != null && elems.Count > 0 && elems[elems.Count - 1] is GCodeNL);
            m_t = t;
            m_iVal = iVal;
            m_bMode3D = bMode3D;
            // The list is copied, so later changes by the caller do not affect the sentence. The
            // elements themselves are still shared.
            m_elems = new List<GElem>(elems);
        }

		/// <summary>
		/// Get the G code sentence type
		/// </summary>
        public Category Type
        {
            get { return m_t; }
        }

        /// <summary>
        /// G code number, e.g. "1" for G1.
        /// </summary>
		public int Value
		{
			get { return m_iVal; }
			set { m_iVal = value; }
		}

		/// <summary>
		/// Boolean value that is true when operating in three dimensional coordinates
		/// </summary>
		public bool Mode3D
		{
			get { return m_bMode3D; }
		}
        
		/// <summary>
		/// A list of G code elements like G code words, attributes or messages
		/// </summary>
		public List<GElem> Elems
		{ 
			get { return m_elems; } 
		}

		/// <summary>
		/// The source line of the first element of the sentence
		/// </summary>
		public int SourceLine
		{
			// Uses the first element, so a sentence spanning lines reports where it starts.
			get { return m_elems[0]._iSourceLine; }
		}

		/// <summary>
		/// The column of the last element, the terminating line end
		/// </summary>
		public int Length
		{
			// This is the column of the terminating GCodeNL, not a count of elements. It equals
			// the length of the sentence only when the sentence starts in column 0 of the same
			// line.
			get 
			{ 
				GElem e = m_elems[m_elems.Count-1];
				return e._iColumnNumber; 
			}
		}

		private string GetDebugText()
		{
			return GHelpers.TextRepresentation(m_elems);
		}
    }
}
