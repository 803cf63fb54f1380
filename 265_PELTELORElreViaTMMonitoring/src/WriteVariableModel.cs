/*
 * Holds the variable and value of a write action. Load reads both through ModelBase, so
 * placeholders from the input arguments are substituted, and Save writes the two fields back under
 * the constant keys.
 */
using System;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// A WriteVariable test action.
	/// </summary>
	internal class WriteVariableModel : ModelBase
	{
		#region Constants
        public const string CFG_WRITEVARIABLE = "WriteVariable";
        public const string CFG_WRITEVALUE = "WriteValue";
		#endregion // Constants

		#region Methods

		public void Load(ITestDataAccess data, ITestCaseInputArguments inputargs)
		{
			// With no input arguments, the stored text is used as it is, or an empty string when
			// the key is missing.
			_stVariable = ReadStringSubstituted(data, CFG_WRITEVARIABLE, "", inputargs);
			_stValue = ReadStringSubstituted(data, CFG_WRITEVALUE, "", inputargs);
		}

		public void Save(ITestDataAccess data)
		{
			data.UpdateString(CFG_WRITEVARIABLE, _stVariable);
			data.UpdateString(CFG_WRITEVALUE, _stValue);
		}
		#endregion // Methods

		#region Properties

		public String Variable
		{
			get { return _stVariable; }
			set { _stVariable = value; }
		}

		public String Value
		{
			get { return _stValue; }
			set { _stValue = value; }
		}

		#endregion // Properties

        #region Fields
		private String _stVariable;
		private String _stValue;
        #endregion // Fields
	}
}
