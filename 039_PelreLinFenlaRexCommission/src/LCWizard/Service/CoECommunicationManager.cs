/*
 * Loads a JSON map of named communication components from an embedded resource, binds each one to
 * an object-dictionary item taken from the device's ESI description, and then reads and writes
 * those items online through two CoE services made by a factory. One service serves only the
 * periodic monitor read, which a busy flag keeps from overlapping; the other carries single reads
 * and writes for tare, zero and calibration commands and for the numbered "Weight_n" and
 * "RawData_n" calibration point tables. Init must succeed before the other public methods are
 * used, because they index CommunicationComponents and call the services it creates.
 * CommunicationFailedException and NoGateWayException are logged rather than rethrown, and Dispose
 * closes both services on background tasks.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor;
using PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Commission.LCWizard.Utilities;
using PelreLin.FenlaRex.MessageService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace PelreLin.FenlaRex.Commission.LCWizard.Service
{
    /// <summary>
    /// Instances come only from CreateInstance, since the constructor is private; an instance is
    /// inert until Init has run.
    /// </summary>
    internal class CoECommunicationManager : IDisposable
    {
        /// <summary>
        /// Keyed by component name, such as "Tare Command" or "Weight_1"; InitComponent replaces
        /// the whole dictionary with the one read from the resource.
        /// </summary>
        [JsonProperty("Components")]
        internal Dictionary<string, CommunicationComponent> CommunicationComponents { get; set; }

        /// <summary>
        /// Used only by UpdateMonitorValues for the batch read of components flagged IsMonitor.
        /// </summary>
        private ICoEOnlineService _monitorSDOService;
        /// <summary>
        /// Used for every command, single parameter read and point table transfer.
        /// </summary>
        private ICoEOnlineService _discreteSDOService;
        /// <summary>
        /// True while a monitor read is in progress, so that a call arriving during it returns at
        /// once without reading or invoking its callback.
        /// </summary>
        private Boolean _isBusy;
        private ICoEOnlineServiceFactory _coeServiceFactory = null;
        /// <summary>
        /// Falls back to APEnvironment.CoEOnlineServiceFactory on first read; a factory assigned
        /// before Init is used instead.
        /// </summary>
        public ICoEOnlineServiceFactory CoEServiceFactory
        {
            get
            {
                if (_coeServiceFactory == null)
                {
                    _coeServiceFactory = APEnvironment.CoEOnlineServiceFactory;
                }
                return _coeServiceFactory;
            }
            set
            {
                _coeServiceFactory = value;
            }
        }

        private const string DOWNLOAD_ERROR = "Download Error";
        private const string UPLOAD_ERROR = "Upload Error";

        /// <summary>
        /// Makes Dispose(bool) act only once.
        /// </summary>
        private bool disposedValue;

        private CoECommunicationManager()
        {
        }

        public static CoECommunicationManager CreateInstance()
        {
            return new CoECommunicationManager();
        }

        /// <summary>
        /// Returns silently if an argument is missing or either service can't be created, leaving
        /// the manager uninitialized. The order matters: components are loaded first, then bound to
        /// OD items, and only then are both services attached to the same connector's editor frame
        /// and id.
        /// </summary>
        public void Init(string configFile, IConnectorContext connectorContext, IEsiParser esiParser)
        {
            if (string.IsNullOrEmpty(configFile) || connectorContext == null || esiParser == null) return;

            _monitorSDOService = CoEServiceFactory.Create();
            _discreteSDOService = CoEServiceFactory.Create();
            if (_monitorSDOService == null || _discreteSDOService == null) return;

            InitComponent(configFile);
            InitComponentItem(connectorContext, esiParser);

            _monitorSDOService.InitService(connectorContext.GetConnectorEditorFrame(), connectorContext.GetConnector(false).ConnectorId);
            _discreteSDOService.InitService(connectorContext.GetConnectorEditorFrame(), connectorContext.GetConnector(false).ConnectorId);
        }

        private void InitComponent(string configFile)
        {
            // configFile names a manifest resource inside this assembly, not a path on disk.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(configFile))
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                CommunicationComponents = JsonConvert.DeserializeObject<Dictionary<string, CommunicationComponent>>(reader.ReadToEnd());
            }
        }

        private void InitComponentItem(IConnectorContext connectorContext, IEsiParser esiParser)
        {
            // If the ESI can't be opened or yields no object directory, every component keeps its
            // Item unset.
            IDeviceObject dob = connectorContext.GetDevice(false);
            if (!esiParser.Open(dob)) return;

            IList<IODItem> iODItem = esiParser.GetObjectDirectory(dob, null, null);
            if (iODItem == null) return;

            // Each component first looks for an exact Index and SubIndex match among the top-level
            // items; failing that, it searches the sub-items of the first top-level item with the
            // same Index. For example, Index 10 with Subindex 2 that isn't listed flat is found
            // under item 10's SubItems. A component with no match keeps a null Item.
            foreach (CommunicationComponent com in CommunicationComponents.Values)
            {
                com.Item = iODItem.FirstOrDefault(i => i.Index == com.Index && i.SubIndex == com.Subindex);

                if (com.Item == null)
                {
                    IODItem i = iODItem.FirstOrDefault(odi => odi.Index == com.Index);
                    if (i != null && i.SubItems != null)
                    {
                        com.Item = i.SubItems.FirstOrDefault(si => si.Index == com.Index && si.SubIndex == com.Subindex);
                    }
                }
            }
        }

        public void UpdateMonitorValues(Action callBack)
        {
            if (_isBusy) return;

            _isBusy = true;

            try
            {
                // Every monitor component goes in with an empty string as its second element, and
                // all of them are read in one batch.
                IList<Tuple<IODItemObject, string>> items = CommunicationComponents.Where(p => p.Value.IsMonitor)
                     .Select(p => new Tuple<IODItemObject, string>(p.Value, string.Empty)).ToList();

                _monitorSDOService.ReadOnlineValues(ref items, null);
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
                _isBusy = false;
                return;
            }

            // Reached only when the read didn't throw one of the two caught exceptions; in that
            // case the error has been logged and the flag cleared.
            callBack?.Invoke();

            _isBusy = false;
        }

        /// <summary>
        /// Get the parameter values with specific key from object dictionary.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="key">Component key like 'RawData_1'.</param>
        /// <returns>Parameter value.</returns>
        private T GetParameterValue<T>(string key)
        {
            CommunicationComponent ip;
            if (string.IsNullOrEmpty(key) || !CommunicationComponents.TryGetValue(key, out ip)) return default;

            IODItemObject io = ip;
            if (io == null) return default;

            // The read fills the component, and the value is then taken from ip.CurrentValue. An
            // unknown key, a null item or a failed read all give default(T), for example 0 for
            // UInt32, so a caller can't tell a real zero from a failure.
            if (!_discreteSDOService.TryReadOnlineValue(ref io, null, out string er)) return default;

            // The invariant culture makes a stored "1.5" parse the same way on any system locale.
            return (T)Convert.ChangeType(ip.CurrentValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Set the parameter values with specific key and value.
        /// </summary>
        /// <typeparam name="T">Value type.</typeparam>
        /// <param name="key">Component key like 'Calibration Points'.</param>
        /// <param name="val">Value.</param>
        private void SetParameterValue<T>(string key, T val)
        {
            CommunicationComponent ip;
            if (string.IsNullOrEmpty(key) || !CommunicationComponents.TryGetValue(key, out ip)) return;

            IODItemObject io = ip;
            if (io == null) return;

            // The value is written as its ToString text, and the error text returned by the
            // service is not used.
            io.Value = val.ToString();
            _discreteSDOService.WriteOnlineValue(io, null, out string er);
        }

        public void TareCommand()
        {
            try
            {
                // Writing "1" triggers the command; the key must exist in the loaded
                // configuration, because the dictionary indexer throws KeyNotFoundException and
                // only the two communication exceptions are caught.
                CommunicationComponents["Tare Command"].Value = "1";
                _discreteSDOService?.WriteOnlineValue(CommunicationComponents["Tare Command"], null, out string er);
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
            }
        }

        public void ClearTareCommand()
        {
            try
            {
                CommunicationComponents["Clear Tare Command"].Value = "1";
                _discreteSDOService?.WriteOnlineValue(CommunicationComponents["Clear Tare Command"], null, out string er);
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
            }
        }

        public void ZeroCommand()
        {
            try
            {
                CommunicationComponents["Zero Command"].Value = "1";
                _discreteSDOService?.WriteOnlineValue(CommunicationComponents["Zero Command"], null, out string er);
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
            }
        }

        /// <summary>
        /// The point count is read from the device first and decides how many groups are built; for
        /// example, a count of 3 builds Weight_1 to Weight_3 and RawData_1 to RawData_3. If either
        /// batch read fails or the service is null, "Upload Error" is logged and the callback isn't
        /// called. The count is passed on as UInt16.
        /// </summary>
        public void UploadCommand(Action<ushort, IList<IODItemObject>, IList<IODItemObject>> uploadCallback)
        {
            UInt32 groupCount = GetParameterValue<UInt32>("Calibration Points");
            IList<Tuple<IODItemObject, String>> weightItems = CreateGroup("Weight", groupCount);
            IList<Tuple<IODItemObject, String>> rawDataItems = CreateGroup("RawData", groupCount);

            try
            {
                bool? results1 = _discreteSDOService?.ReadOnlineValues(ref weightItems, null);
                bool? results2 = _discreteSDOService?.ReadOnlineValues(ref rawDataItems, null);
                if (results1 == null || results2 == null || results1.Value == false || results2.Value == false)
                {
                    APEnvironment.LogWrapper.Error((this.ToTypeFullName()), UPLOAD_ERROR);
                    return;
                }
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
                return;
            }

            uploadCallback?.Invoke((UInt16)groupCount, weightItems.Select(i => i.Item1).ToList(), rawDataItems.Select(i => i.Item1).ToList());
        }

        /// <summary>
        /// Copies each point's Weight and RawData onto the matching components. It then writes the
        /// point count, the weight table and the raw data table, and only after both table writes
        /// succeed does it write 255 to "Calibration Command". On failure it logs "Download Error"
        /// and skips the callback.
        /// </summary>
        public void DownloadCommand(IList<CalibrationPointViewModelLite> calPoints, Action downloadCallback)
        {
            UInt32 groupCount = (UInt32)calPoints.Count();
            IList<Tuple<IODItemObject, String>> items = CreateGroup("Weight", groupCount, calPoints);
            IList<Tuple<IODItemObject, String>> rawDataItems = CreateGroup("RawData", groupCount, calPoints);

            try
            {
                SetParameterValue("Calibration Points", groupCount);
                bool? results = _discreteSDOService?.WriteOnlineValues(items, null);
                bool? results2 = _discreteSDOService?.WriteOnlineValues(rawDataItems, null);
                if (results == null || results2 == null || results.Value == false || results2.Value == false)
                {
                    APEnvironment.LogWrapper.Error((this.ToTypeFullName()), DOWNLOAD_ERROR);
                    return;
                }
                CommunicationComponents["Calibration Command"].Value = "255";
                _discreteSDOService?.WriteOnlineValue(CommunicationComponents["Calibration Command"], null, out string er);
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
                return;
            }

            downloadCallback?.Invoke();
        }

        /// <summary>
        /// Like DownloadCommand but writes only the point count and the weight table; it writes no
        /// raw data, sends no calibration command and invokes no callback.
        /// </summary>
        public void StartCommand(IList<CalibrationPointViewModelLite> calPoints)
        {
            UInt32 groupCount = (UInt32)calPoints.Count();

            IList<Tuple<IODItemObject, String>> items = CreateGroup("Weight", groupCount, calPoints);
            try
            {
                SetParameterValue("Calibration Points", groupCount);
                bool? results = _discreteSDOService?.WriteOnlineValues(items, null);
                if (results == null || results.Value == false)
                {
                    APEnvironment.LogWrapper.Error((this.ToTypeFullName()), DOWNLOAD_ERROR);
                }
            }
            catch (Exception e) when (e is CommunicationFailedException || e is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), e.Message);
            }
        }

        /// <summary>
        /// val is a zero-based point index that is sent one-based: val 0 writes "1" to "Calibration
        /// Command" and then reads "RawData_1". The raw value reaches the callback formatted in the
        /// current culture for display. If that read fails, GetParameterValue gives 0 and the
        /// callback receives "0".
        /// </summary>
        public void CalibrationCommand(Int32 val, Action<string> calibrateCallback = null)
        {
            try
            {
                CommunicationComponents["Calibration Command"].Value = (val + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                bool? results = _discreteSDOService?.WriteOnlineValue(CommunicationComponents["Calibration Command"], null, out string er);
                if (results == null || results.Value == false)
                {
                    APEnvironment.LogWrapper.Error((this.ToTypeFullName()), DOWNLOAD_ERROR);
                    return;
                }

                String rawdataName = "RawData_" + (val + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                var currentValue = GetParameterValue<double>(rawdataName);

                calibrateCallback?.Invoke(currentValue.ToString(System.Globalization.CultureInfo.CurrentCulture));
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
            }
        }

        /// <summary>
        /// Writes 255 to "Calibration Command", the same value DownloadCommand writes after a
        /// successful transfer.
        /// </summary>
        public void StopCommand()
        {
            try
            {
                CommunicationComponents["Calibration Command"].Value = "255";
                _discreteSDOService?.WriteOnlineValue(CommunicationComponents["Calibration Command"], null, out string er);
            }
            catch (Exception ex) when (ex is CommunicationFailedException || ex is NoGateWayException)
            {
                APEnvironment.LogWrapper.Error((this.ToTypeFullName()), ex.Message);
            }
        }

        /// <summary>
        /// Builds keys "key_1" up to "key_groupCount". A key missing from the configuration is
        /// skipped, so the list can be shorter than groupCount. When points is given, point i must
        /// exist; its value comes from the property named exactly as key, read by reflection, and a
        /// null property leaves the component's Value null.
        /// </summary>
        private IList<Tuple<IODItemObject, String>> CreateGroup(string key, UInt32 groupCount, IList<CalibrationPointViewModelLite> points = null)
        {
            List<Tuple<IODItemObject, String>> items = new List<Tuple<IODItemObject, String>>();
            for (int i = 0; i < groupCount; i++)
            {
                var objKey = $"{key}_{(i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture)}";

                if (CommunicationComponents.TryGetValue(objKey, out var compoent))
                {
                    if (points != null)
                    {
                        compoent.Value = Reflection.GetProperty(points[i], key)?.ToString();
                    }
                    items.Add(Tuple.Create((IODItemObject)compoent, String.Empty));
                }
            }
            return items;
        }

        /// <summary>
        /// Both close tasks are started but not awaited, so Dispose returns before the services are
        /// closed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dispose service.
                    Task.Run(() => CloseService(_monitorSDOService));
                    Task.Run(() => CloseService(_discreteSDOService));
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Repeats CloseService until the service reports success, with no delay and no limit on
        /// attempts; a null service is ignored.
        /// </summary>
        private void CloseService(ICoEOnlineReadService service)
        {
            if(service == null) return;
            bool result;
            do
            {
                result = service.CloseService();
            }
            while(!result);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
