/*
 * Holds the variable, value and mode of a force action. Load reads the variable and value through
 * ModelBase, so placeholders from the input arguments are substituted in them. The mode is read as
 * stored and defaults to "force". Save writes all three back under the constant keys.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// A ForceVariable test action.
	/// </summary>
	internal class ForceVariableModel : ModelBase
	{
		#region Constants
		public const string CFG_FORCEVARIABLE = "ForceVariable";
		public const string CFG_FORCEVALUE = "ForceValue";
		public const string CFG_FORCEMODE = "ForceMode";
		#endregion // Constants

		#region Methods
		public void Load(ITestDataAccess data, ITestCaseInputArguments inputargs)
		{
			_stVariable = ReadStringSubstituted(data, CFG_FORCEVARIABLE, "", inputargs);
			_stValue = ReadStringSubstituted(data, CFG_FORCEVALUE, "", inputargs);
			// The mode is not substituted, so a placeholder in it stays as literal text.
			_stForceMode = data.ReadString(CFG_FORCEMODE, "force");
		}

		public void Save(ITestDataAccess data)
		{
			data.UpdateString(CFG_FORCEVARIABLE, _stVariable);
			data.UpdateString(CFG_FORCEVALUE, _stValue);
			data.UpdateString(CFG_FORCEMODE, _stForceMode);
		}
		#endregion // Methods

		#region Properties
		public String ForceMode
		{
			get { return _stForceMode; }
			set { _stForceMode = value; }
		}

		public String Value
		{
			get { return _stValue; }
			set { _stValue = value; }
		}

		public String Variable
		{
			get { return _stVariable; }
			set { _stVariable = value; }
		}
		#endregion // Properties

		#region Fields
		private String _stVariable;
		private String _stValue;
		private String _stForceMode;
		#endregion // Fields
	}
}
