/*
 * Holds the settings of a simple read check: the variable to read, the expected value and state,
 * the force check, delay, timeout and an output parameter. Every setting is stored and kept as a
 * string except the expected state. Load turns the stored state text into a VarRefState, and Save
 * turns it back with ToString.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// Monitoring SReadValue action, model representation.
	/// </summary>
	internal class SimpleReadModel
	{
		#region Methods

		internal void Save(ITestDataAccess data)
		{
			data.UpdateString("SReadVariable", _stVariable);
			data.UpdateString("SReadCompareValue", _stExpectedValue);
			data.UpdateString("SReadCheckForce", _stCheckForce);
			data.UpdateString("SReadDelay", _stDelay);
			data.UpdateString("SReadTimeout", _stTimeout);
			// ToString gives the enum member name, for example "NotLoggedIn", which is the same
			// text Load's switch matches, so the state survives a save and reload.
			data.UpdateString("SReadVarRefState", _expectedState.ToString());
			data.UpdateString("SReadOutput", _stOutputParameter);
		}

        internal void Load(ITestDataAccess data)
        {
			_stVariable = data.ReadString("SReadVariable", "");
			_stExpectedValue = data.ReadString("SReadCompareValue", "");
			_stCheckForce = data.ReadString("SReadCheckForce", "");
			_stDelay = data.ReadString("SReadDelay", "");
			// Delay and timeout stay strings here; this model does not check that they hold
			// numbers.
			_stTimeout = data.ReadString("SReadTimeout", "");
			_stOutputParameter = data.ReadString("SReadOutput", "");

			// Matching is exact and case-sensitive, so empty, missing or unknown text such as
			// "good" falls back to Good.
			String state = data.ReadString("SReadVarRefState", "");
			switch (state) {
				case "Good":
					_expectedState = VarRefState.Good;
					break;
				case "Bad":
					_expectedState = VarRefState.Bad;
					break;
				case "NotMonitoredYet":
					_expectedState = VarRefState.NotMonitoredYet;
					break;
				case "NotLoggedIn":
					_expectedState = VarRefState.NotLoggedIn;
					break;
				default:
					_expectedState = VarRefState.Good;
					break;
			}
        }
		#endregion // Methods

		#region Properties

		public String OutputParameter
		{
			get { return _stOutputParameter; }
			set { _stOutputParameter = value; }
		}
		
		public String Timeout
		{
			get { return _stTimeout; }
			set { _stTimeout = value; }
		}
		
		public String ExpectedValue
		{
			get { return _stExpectedValue; }
			set { _stExpectedValue = value; }
		}
		
		public String CheckForce
		{
			get { return _stCheckForce; }
			set { _stCheckForce = value; }
		}
		
		public String Variable
		{
			get { return _stVariable; }
			set { _stVariable = value; }
		}

		public String Delay
		{
			get { return _stDelay; }
			set { _stDelay = value; }
		}

		public VarRefState ExpectedState
		{
			get { return _expectedState; }
			set { _expectedState = value; }
		}

		#endregion // Properties

		#region Fields
		private String _stVariable;
		private String _stExpectedValue;
		private VarRefState _expectedState;
		private String _stCheckForce;
		private String _stOutputParameter;
		private String _stDelay;
		private String _stTimeout;
		#endregion // Fields
	}
}
