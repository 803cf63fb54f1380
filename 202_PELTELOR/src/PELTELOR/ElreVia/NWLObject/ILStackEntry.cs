namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Saved state of an open IL bracket, restored when the matching ")" arrives.
	/// </summary>
	public class ILStackEntry
	{
		/// <summary>
		/// Current line value
		/// </summary>
		private string _stCurrentLine;
		public string CurrentLine
		{
			get { return _stCurrentLine; }
		}


		/// <summary>
		/// Last in fix operator
		/// </summary>
		private string _stLastInFixOperator;
		public string LastInFixOperator
		{
			get { return _stLastInFixOperator; }
		}


		/// <summary>
		/// Last operator position
		/// </summary>
		private string _stLastOperatorPosition;
		public string LastOperatorPosition
		{
			get { return _stLastOperatorPosition; }
		}


		/// <summary>
		/// Last assign
		/// </summary>
		private string _stLastAssign;
		public string LastAssign
		{
			get { return _stLastAssign; }
		}


		/// <summary>
		/// Negation active
		/// </summary>
		private bool _bNegation;
		/// <summary>
		/// Set for ANDN, ORN and XORN, so the bracket's result is negated when it is combined.
		/// </summary>
		public bool Negation 
		{
			get { return _bNegation; }
		}



		/// <summary>
		/// Default constructor
		/// </summary>
		public ILStackEntry(string stCurrentLine, string stLastInFixOperator, string stPosition, string stLastAssign, bool bNegation)
		{
			_stCurrentLine = stCurrentLine;
			_stLastInFixOperator = stLastInFixOperator;
			_stLastOperatorPosition = stPosition;
			_stLastAssign = stLastAssign;
			_bNegation = bNegation;
		}

	}
}
