/*
 * Holds the settings of a device state check: the device name, its connector, one expected value
 * for each device state and a read timeout. Load reads each value from the test data store, and
 * Save writes them back under the same keys. Every state is kept as a plain string; only the
 * timeout is an integer.
 */
using System;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// Monitoring device state action, model representation.
	/// </summary>
	internal class DeviceStateModel
	{
		#region Methods

		public void Load(ITestDataAccess data)
		{
			// Device name and connector default to empty strings and are written back unchanged,
			// whether empty or not.
			_stDevice = data.ReadString("DeviceName", "");
			_stConnector = data.ReadString("DeviceConnector", "");
			// Every state key that is missing from the store defaults to "1".
			_stStateNoDriver = data.ReadString("DeviceNoDriver", "1");
			_stStateNoModule = data.ReadString("DeviceNoModule", "1");
			_stStateNoConfig = data.ReadString("DeviceNoConfig", "1");
			_stStateModuleNotRunning = data.ReadString("DeviceModuleNotRunning", "1");
			_stStateBusError = data.ReadString("DeviceBusError", "1");
			_stStateModuleError = data.ReadString("DeviceModuleError", "1");
			_stStateDiagnosis = data.ReadString("DeviceDiagnosisAvailable", "1");
			_stStateRunning = data.ReadString("DeviceRunning", "1");
			// A missing timeout reads as 0, which Save treats as no timeout.
			_iTimeout = data.ReadInt("SReadTimeout", 0);
		}

		public void Save(ITestDataAccess data)
		{
			data.UpdateString("DeviceName", _stDevice);
			data.UpdateString("DeviceConnector", _stConnector);
			data.UpdateString("DeviceNoDriver", _stStateNoDriver);
			data.UpdateString("DeviceNoModule", _stStateNoModule);
			data.UpdateString("DeviceNoConfig", _stStateNoConfig);
			data.UpdateString("DeviceModuleNotRunning", _stStateModuleNotRunning);
			data.UpdateString("DeviceBusError", _stStateBusError);
			data.UpdateString("DeviceModuleError", _stStateModuleError);
			data.UpdateString("DeviceDiagnosisAvailable", _stStateDiagnosis);
			data.UpdateString("DeviceRunning", _stStateRunning);
			// A timeout of 0 or below is not stored, and removing the key makes the next Load read
			// the default 0 again, so a value such as -5 comes back as 0.
			if (0 >= _iTimeout)
				data.Remove("SReadTimeout");
			else
				data.UpdateInt("SReadTimeout", _iTimeout);
		}

		#endregion // Methods

		#region Properties

		public String Device
		{
			get { return _stDevice; }
			set { _stDevice = value; }
		}

		public String Connector
		{
			get { return _stConnector; }
			set { _stConnector = value; }
		}

		public String StateNoDriver
		{
			get { return _stStateNoDriver; }
			set { _stStateNoDriver = value; }
		}

		public String StateNoModule
		{
			get { return _stStateNoModule; }
			set { _stStateNoModule = value; }
		}

		public String StateNoConfig
		{
			get { return _stStateNoConfig; }
			set { _stStateNoConfig = value; }
		}

		public String StateModuleNotRunning
		{
			get { return _stStateModuleNotRunning; }
			set { _stStateModuleNotRunning = value; }
		}

		public String StateBusError
		{
			get { return _stStateBusError; }
			set { _stStateBusError = value; }
		}

		public String StateModuleError
		{
			get { return _stStateModuleError; }
			set { _stStateModuleError = value; }
		}

		public String StateDiagnosis
		{
			get { return _stStateDiagnosis; }
			set { _stStateDiagnosis = value; }
		}

		public String StateRunning
		{
			get { return _stStateRunning; }
			set { _stStateRunning = value; }
		}

		public int Timeout
		{
			get { return _iTimeout; }
			set { _iTimeout = value; }
		}

		#endregion // Properties

		#region Fields
		private String _stDevice;
		private String _stConnector;
		private String _stStateNoDriver;
		private String _stStateNoModule;
		private String _stStateNoConfig;
		private String _stStateModuleNotRunning;
		private String _stStateBusError;
		private String _stStateModuleError;
		private String _stStateDiagnosis;
		private String _stStateRunning;
		private int _iTimeout;
		#endregion // Fields
	}
}
