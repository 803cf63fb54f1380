/*
 * Exception that carries the column and row of the table cell involved, built from a message and
 * optionally an inner exception.
 */
using System;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	class TableException : System.ApplicationException
	{
		int _column;
		int _row;
		internal TableException(string message, int column, int row) : base(message) { _column = column; _row = row; }
		internal TableException(string message, Exception innerException, int column, int row) : base(message, innerException) { _column = column; _row = row; }
		internal int Column { get { return _column; } }
		internal int Row { get { return _row; } }
	}
}
