/*
 * Finds the libraries a device needs by matching it against a table read from an embedded JSON
 * resource. One lazily created instance loads the table once in its constructor. GetLibConfig
 * reads the device object behind the stub, looks up its series in the device repository and
 * returns the libraries of the first matching entry, optionally narrowed by a softmotion version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using Newtonsoft.Json;
using System.IO;

namespace PelreLin.FenlaRex.AxisGroup
{
	internal class RequiredLibConfigProvider
	{
		private IDiaDeviceRepository2 _diaDeviceRepo;
		private IObjectManager _objManager;
		public static RequiredLibConfigProvider Instance { get { if (_instance == null) { _instance = new RequiredLibConfigProvider(); } return _instance; } }
		private static RequiredLibConfigProvider _instance = null;
		private readonly RequiredLibConfig _configData;
		public IEnumerable<ILibInfo> GetLibConfig(IMetaObjectStub mos, string softmotionVersionFilter = null)
		{
			// Objects that are not IDeviceObject5 carry no identification, so they get an empty
			// list.
			var objWithIdentification = ObjManager.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject5;
			if (objWithIdentification == null)
			{
				return new List<LibraryInfo>();
			}
			var deviceId = objWithIdentification.DeviceIdentificationNoSimulation;
			var deviceSeries = GetDeviceSeries(deviceId);
			Func<LibraryConfig, bool> whereClause = lib =>
			{
				// A controller matches either on exact type, id and version, or on series and
				// version; the series is empty when the repository has no property for the device.
				var result = lib.ControllerList.Any(ctrl => ctrl.Match(deviceId.Type, deviceId.Id, deviceId.Version) || ctrl.Match(deviceSeries, deviceId.Version));
				if (!string.IsNullOrEmpty(softmotionVersionFilter))
				{
					// The version check is applied only for a non-empty filter, and both
					// conditions must hold.
					result &= softmotionVersionFilter.IsCompatibleVersion(lib.SoftmotionVersion);
				}
				return result;
			};
			// Only the first matching entry counts, so entry order in the JSON decides ties.
			var libs = _configData.LibraryList.Where(whereClause).FirstOrDefault();
			if (libs == null)
			{
				return new List<LibraryInfo>();
			}
			return libs.Libraries;
		}
		private string GetDeviceSeries(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
		{
			IDiaDeviceProperty deviceProperty;
			if (!DiaDeviceRepo.GetDeviceProperty(deviceId, out deviceProperty))
			{
				return string.Empty;
			}
			return deviceProperty.Series;
		}
		protected virtual IDiaDeviceRepository2 DiaDeviceRepo => _diaDeviceRepo ?? (_diaDeviceRepo = APEnvironment.DiaDeviceRepository);
		/// <summary>
		/// Both dependencies are fetched from APEnvironment on first use and can be replaced by
		/// overriding.
		/// </summary>
		protected virtual IObjectManager ObjManager { get { return _objManager ?? (_objManager = APEnvironment.ObjectMgr); } set { _objManager = value; } }
		private RequiredLibConfigProvider()
		{
			_configData = GetConfigData(CONFIG_DATA_JSON);
		}
		/// <summary>
		/// Any exception while reading or parsing yields null instead of propagating.
		/// </summary>
		private static RequiredLibConfig GetConfigData(string jsonFile)
		{
			RequiredLibConfig data;
			try
			{
				using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(jsonFile))
				using (var streamReader = new StreamReader(stream, Encoding.UTF8))
				{
					data = JsonConvert.DeserializeObject<RequiredLibConfig>(streamReader.ReadToEnd());
				}
			}
			catch (Exception)
			{
				return null;
			}
			return data;
		}
		/// <summary>
		/// Must equal the manifest resource name of the embedded file.
		/// </summary>
		private const string CONFIG_DATA_JSON = "PelreLin.FenlaRex.AxisGroup.ConfigData.RequiredLibConfig.json";
	}
}
