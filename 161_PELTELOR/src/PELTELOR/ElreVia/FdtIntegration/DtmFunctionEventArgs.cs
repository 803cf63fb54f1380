/*
 * Carries the numeric ID and name of a DTM function together with the editor it concerns. All
 * three values are set once in the constructor and exposed only through getters.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public class DtmFunctionEventArgs : EventArgs
	{
		private string	_stFunctionName;
		private int		_nFunctionId;
		private IEditor	_editor;

		public DtmFunctionEventArgs( int nFunctionId, string stFunctionName, IEditor editor )
		{
			_stFunctionName	= stFunctionName;
			_nFunctionId	= nFunctionId;
			_editor			= editor;
		}

		public string FunctionName
		{
			get { return _stFunctionName; }
		}

		public int FunctionId
		{
			get { return _nFunctionId; }
		}

		public IEditor Editor
		{
			get { return _editor; }
		}
	}
}
