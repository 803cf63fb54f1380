/*
 * Carries a row number, and optionally an element and its type, for the CNCTable events.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
    using System;

	/** Event arguments used by the CNCTable control */
	internal class ElemArgs : System.EventArgs
	{
		public ElemArgs(int iNr, ITableElem elem, TableElemType t)
		{
			m_iNr = iNr;
			m_elem = elem;
			m_type = t;
		}

		/// <summary>
		/// Reads elem.Type, so elem must not be null here.
		/// </summary>
		public ElemArgs(int iNr, ITableElem elem) : this(iNr, elem, elem.Type) {}
		public ElemArgs(int iNr, TableElemType t) : this (iNr, null, t) {}
		/// <summary>
		/// Type EMPTY is used when only a row is known, as in selection events.
		/// </summary>
		public ElemArgs(int iNr) : this (iNr, null, TableElemType.EMPTY) {}

		// accessors
		public int Nr
		{
			get { return m_iNr; }
		}

		public ITableElem Elem
		{
			get { return m_elem; }
		}

		public TableElemType Type
		{
			get { return m_type; }
		}

		// member variables
		private int m_iNr;
		private ITableElem m_elem;
		private TableElemType m_type;
	}
}
