/*
 * Holds the settings for running a test POU, namely its name, a timeout and a monitoring timeout,
 * all as strings. It loads them from test data and saves them back under three fixed keys.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
	public class ExecuteTestPouModel : AbstractPropertyChangeModel
	{
		string _stPouName, _stTimeout, _stMonitoringTimeout;
		public readonly string CFG_POUNAME = "PouName";
		public readonly string CFG_TIMEOUT = "Timeout";
		public readonly string CFG_MONITORING_TIMEOUT = "MonitoringTimeout";

		internal ExecuteTestPouModel() : base(null) { }
		
		internal ExecuteTestPouModel(ITestCaseInputArguments inputArgs)
			: base(inputArgs) { }

		/// <summary>
		/// Missing entries fall back to an empty name, "15000" and "5000"; Save writes the fields
		/// back as they are through UpdateString.
		/// </summary>
		public void Load(ITestDataAccess data)
		{
			_stPouName = ReadStringSubstituted(data, CFG_POUNAME, "");
			_stTimeout = ReadStringSubstituted(data, CFG_TIMEOUT, "15000");
			_stMonitoringTimeout = ReadStringSubstituted(data, CFG_MONITORING_TIMEOUT, "5000");
		}

		public void Save(ITestDataAccess data)
		{
			data.UpdateString(CFG_POUNAME, _stPouName);
			data.UpdateString(CFG_TIMEOUT, _stTimeout);
			data.UpdateString(CFG_MONITORING_TIMEOUT, _stMonitoringTimeout);
		}

		public string PouName
		{
			get { return _stPouName; }
			set { _stPouName = value; }
		}

		/// <summary>
		/// Timeouts are kept as text, so nothing here checks that they are numeric; the setters
		/// store the value as given.
		/// </summary>
		public string Timeout
		{
			get { return _stTimeout; }
			set { _stTimeout = value; }
		}

		public string MonitoringTimeout
		{
			get { return _stMonitoringTimeout; }
			set { _stMonitoringTimeout = value; }
		}
	}
}
