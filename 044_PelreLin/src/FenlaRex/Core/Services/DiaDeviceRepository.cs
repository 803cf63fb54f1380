/*
 * Keeps an in-memory catalogue of device and fieldbus-adapter properties and answers lookups by
 * identification, version and compatibility. DeltaDeviceInfoProvider supplies the raw lists, and
 * APEnvironment.ElreViaDevRepo says which devices are installed. OnAllSystemInstancesAvailable
 * creates the provider and the unknown sentinels, then waits for the engine's Initialized event to
 * run the first Reload; until then the maps are empty and the adapter list is null. Load rebuilds
 * all state, grouping device properties per type and Id in descending version order, after which
 * controllers get their default adapters. Device lookups by identification return false with the
 * unknown device sentinel rather than null. AddDevice2Repo and RemoveDeviceFromRepo only mark the
 * catalogue dirty; InvokeDeviceRepoUpdated then saves, reloads and raises the change event.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;

using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// Registered as a system instance, so its setup comes from OnAllSystemInstancesAvailable
    /// rather than the constructor. All lookups read the collections that Load fills, and nothing
    /// in the class locks them.
    /// </summary>
    [SystemInterface("PelreLin.FenlaRex.Core.Services.DiaDeviceRepository")]
    [TypeGuid("{230DB40D-B567-4B1E-876A-D7420475B52E}")]
    public class DiaDeviceRepository : IDiaDeviceRepository2, IDiaDeviceRepository, ISystemInstanceRequiresInitialization, IEventSource, IDisposable
    {
        #region fields
        /// <summary>
        /// Static adapter definitions from the provider. Load sets this to null before refilling
        /// it, and every adapter search iterates it, so adapter lookups need a completed Load.
        /// </summary>
        internal IList<IDiaFieldbusAdapterProperty2> _adapterPropertyList;
        /// <summary>
        /// One list per device, with all of its versions. The custom comparer hashes only Type and
        /// lowercased Id, so identifications that differ only in version land in the same bucket;
        /// this is what lets GetLatestDeviceProperty look up with an empty version.
        /// </summary>
        internal Dictionary<IDeviceIdentification, List<IDiaDeviceProperty>> _devicePropertyMap = new Dictionary<IDeviceIdentification, List<IDiaDeviceProperty>>(new DeviceIdComparer());
        /// <summary>
        /// Index from the string produced by Utility.GetCompatibleId to the provider's properties,
        /// filled during PopulateDevicePropertyListWithAllVersion and read by
        /// GetOriginalCompatibleIdDevice. String keys use the default ordinal, case-sensitive
        /// comparison.
        /// </summary>
        internal Dictionary<string, List<IDiaDeviceProperty>> _compatibleDevPropertyMap = new Dictionary<string, List<IDiaDeviceProperty>>();
        /// <summary>
        /// Sentinel identification built once during initialization; CreateUnknownDeviceId copies
        /// its ProductClass, ProductCode and DDFVersion.
        /// </summary>
        private IDiaDeviceIdentification _unknownDeviceId;
        /// <summary>
        /// Returned through out parameters when a device lookup fails, so callers get a non-null
        /// object together with false.
        /// </summary>
        private IDiaDeviceProperty _unknownDevProperty;
        private IDiaFieldbusAdapterProperty _unknownAdapterProperty;
        /// <summary>
        /// Dirty flag set by AddDevice2Repo and RemoveDeviceFromRepo and consumed and cleared by
        /// InvokeDeviceRepoUpdated, so several changes cost a single save and reload.
        /// </summary>
        private bool _forceRefresh = false;
        private bool _disposed = false;
        #endregion fields

        /// <summary>
        /// Evaluated on every access through ComponentManager, so each Create call goes through a
        /// fresh CreateInstance request.
        /// </summary>
        protected IDiaDeviceIdentificationFactory DeviceIdFactory => ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(TypeGuidConstants.GUID_DEVICE_ID_FACTORY_TYPEGUID);
        protected IDevicePropertyProvider DeltaDeviceInfoProvider { get; set; }
        protected IDeviceRepoUIService DeviceRepoUIService { get; private set; }

        #region ISystemInstanceRequiresInitialization
        /// <summary>
        /// Runs once all system instances exist. The provider and UI service must be created here
        /// before any lookup, because Load, SupportedFieldbusType and
        /// GetDeviceProperty(productName) all dereference DeltaDeviceInfoProvider.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            try
            {
                DeltaDeviceInfoProvider = new DeltaDevicePropertyProvider();
                DeviceRepoUIService = new DeviceRepoUIService();

                // The catalogue is not loaded yet; OnEngineInitialized performs the first Reload
                // when the engine signals it is ready.
                APEnvironment.Engine.Initialized += OnEngineInitialized;
                PublishEvents();
            }
            catch (Exception ex)
            {
                // Any setup failure is fatal: the exception message is shown with the entry
                // assembly's product name as caption and the process exits with code -1.
                FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
                System.Windows.Forms.MessageBox.Show(ex.Message, version.ProductName); // this build: WinForms' box (WPF does not load under Mono)
                Environment.Exit(-1);
            }

            // The sentinels are built after the try block, so they exist only if setup succeeded.
            // CreateUnknownDeviceId reads _unknownDeviceId, so it must not run before this point.
            _unknownDeviceId = DeviceIdFactory.Create(0, string.Empty, string.Empty, DeviceCategory.Unknown, ProductType.Unknown, "0000", "0x000000000000", "01.00.00");
            _unknownDevProperty = DiaDevicePropertyFactory.Create(_unknownDeviceId);
            _unknownAdapterProperty = new DiaFieldbusAdapterProperty(_unknownDeviceId);
        }
        #endregion ISystemInstanceRequiresInitialization
        #region Device property

        /// <summary>
        /// Builds a lookup identification from raw parts and delegates with version checking on. A
        /// null or empty moduleId selects the overload without a module, so the map comparer sees a
        /// plain device identification.
        /// </summary>
        public bool GetDeviceProperty(int type, string id, string version, string moduleId, out IDiaDeviceProperty devProperty)
        {
            IDiaDeviceIdentification deviceId;

            if (string.IsNullOrEmpty(moduleId))
            {
                deviceId = DeviceIdFactory.Create(type, id, version, DeviceCategory.Unknown, ProductType.Unknown, string.Empty, string.Empty, string.Empty);
            }
            else
            {
                deviceId = DeviceIdFactory.Create(type, id, version, moduleId, DeviceCategory.Unknown, ProductType.Unknown, string.Empty, string.Empty, string.Empty);
            }

            return GetDeviceProperty(deviceId, out devProperty);
        }

        public bool GetDeviceProperty(IDeviceIdentification deviceId, out IDiaDeviceProperty devProperty)
        {
            return GetDeviceProperty(deviceId, true, out devProperty);
        }
        /// <summary>
        /// Resolution order is exact version first, then either the first compatible version
        /// (bCheckVersion true) or the newest stored entry (false). When the type and Id are
        /// unknown, it falls back to a property found by compatible Id. Example: stored versions
        /// 2.0 and 1.0 with 1.5 requested and checking on return the first entry whose
        /// CompatibleVersion admits 1.5, or the unknown sentinel.
        /// </summary>
        public bool GetDeviceProperty(IDeviceIdentification deviceId, bool bCheckVersion, out IDiaDeviceProperty devProperty)
        {
            if (deviceId == null)
            {
                devProperty = _unknownDevProperty;
                return false;
            }

            if (_devicePropertyMap.TryGetValue(deviceId, out List<IDiaDeviceProperty> devPropertyList))
            {
                // Version strings are matched case-insensitively as text, so 1.0 and 1.00 do not
                // count as equal here.
                IDiaDeviceProperty matchedDevProperty = devPropertyList.Find(device => deviceId.Version.Equals(device.Id.Version, StringComparison.OrdinalIgnoreCase));
                if (matchedDevProperty != null)
                {
                    devProperty = matchedDevProperty;

                    return true;
                }
                else if (bCheckVersion)
                {
                    // With checking on and no compatible entry, control drops to the sentinel
                    // return at the end rather than trying the compatible-Id path.
                    IDiaDeviceProperty compatibleDevProperty = GetCompatibleVersionDevice(deviceId, devPropertyList);
                    if (compatibleDevProperty != null)
                    {
                        devProperty = compatibleDevProperty;
                        return true;
                    }
                }
                else
                {
                    // The list is kept in descending version order by
                    // AddDevPropertyWithSortedVersion, so First is the newest when the versions
                    // parse.
                    devProperty = devPropertyList.First();
                    return true;
                }
            }
            else
            {
                // Only reached when no list exists for this type and Id. The result is a clone
                // carrying the requested identification, and its IsInstalled reflects whether
                // ElreViaDevRepo has that exact device.
                var newDevProperty = GetCompatibleIdDevice(deviceId);
                if (newDevProperty != null)
                {
                    devProperty = newDevProperty;

                    return true;
                }
            }
            devProperty = _unknownDevProperty;
            return false;
        }

        /// <summary>
        /// Searches only the provider's BuiltInDevices, not the loaded map, and compares product
        /// names case-insensitively. On a miss devProperty is null, not the unknown sentinel.
        /// </summary>
        public bool GetDeviceProperty(string productName, out IDiaDeviceProperty devProperty)
        {
            devProperty = DeltaDeviceInfoProvider.BuiltInDevices.FirstOrDefault(device => string.Equals(device.ProductName, productName, StringComparison.OrdinalIgnoreCase));
            return devProperty != null;
        }

        /// <summary>
        /// Creates an identification with an empty version purely as a map key; the comparer's hash
        /// ignores the version, so this finds the list for the type and Id. Index 0 is the highest
        /// version when every stored version parses.
        /// </summary>
        public bool GetLatestDeviceProperty(int type, string id, out IDiaDeviceProperty devProperty)
        {
            var deviceId = DeviceIdFactory.Create(type, id, string.Empty, DeviceCategory.Unknown, ProductType.Unknown, string.Empty, string.Empty, string.Empty);

            if (_devicePropertyMap.TryGetValue(deviceId, out List<IDiaDeviceProperty> devPropertyList))
            {
                if (devPropertyList.Count <= 0)
                {
                    devProperty = _unknownDevProperty;
                    return false;
                }
                devProperty = devPropertyList.First();
                return true;
            }

            devProperty = _unknownDevProperty;
            return false;
        }

        /// <summary>
        /// Builds an identification for an unrecognized device: the caller's type, Id, version and
        /// category are kept, while product class, code and DDF version come from the unknown
        /// sentinel.
        /// </summary>
        public IDiaDeviceIdentification CreateUnknownDeviceId(int type, string id, string version, string moduleId, DeviceCategory deviceCategory)
        {
            if (string.IsNullOrEmpty(moduleId))
            {
                return DeviceIdFactory.Create(type, id, version, deviceCategory, ProductType.Unknown, _unknownDeviceId.ProductClass, _unknownDeviceId.ProductCode, _unknownDeviceId.DDFVersion);
            }

            return DeviceIdFactory.Create(type, id, version, moduleId, deviceCategory, ProductType.Unknown, _unknownDeviceId.ProductClass, _unknownDeviceId.ProductCode, _unknownDeviceId.DDFVersion);
        }

        public IDiaDeviceIdentification CreateUnknownDeviceId(IDeviceIdentification deviceId, DeviceCategory deviceCategory)
        {
            return DeviceIdFactory.Create(deviceId, deviceCategory, ProductType.Unknown, _unknownDeviceId.ProductClass, _unknownDeviceId.ProductCode, _unknownDeviceId.DDFVersion);
        }

        /// <summary>
        /// Takes the text up to and including the first space as the vendor prefix. Example: Id
        /// "ABC XYZ-1" gives "ABC "; an Id without a space gives IndexOf -1, so the length is 0 and
        /// the result is the empty string.
        /// </summary>
        private static string GetVendorId(IDeviceIdentification deviceId)
        {
            return deviceId.Id.Substring(0, deviceId.Id.IndexOf(' ') + 1);
        }
        #endregion Device property

        #region Adapter property

        /// <summary>
        /// Resolves the controller (with version checking), then picks an adapter whose vendor
        /// prefix matches the controller's own Id.
        /// </summary>
        public bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (!GetDeviceProperty(controllerId, out IDiaDeviceProperty controllerProperty))
            {
                adapterProperty = _unknownAdapterProperty;
                return false;
            }

            return GetControllerAdapterProperty(controllerProperty, fieldbusType, nodeRole, bCheckInstalled, GetVendorId(controllerId), out adapterProperty);
        }

        public bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, IDeviceIdentification refDeviceId, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (!GetDeviceProperty(controllerId, out IDiaDeviceProperty controllerProperty))
            {
                adapterProperty = _unknownAdapterProperty;
                return false;
            }

            // When refDeviceId is given, its vendor prefix decides which adapter is preferred
            // instead of the controller's.
            var vendorId = refDeviceId == null ? GetVendorId(controllerId) : GetVendorId(refDeviceId);

            return GetControllerAdapterProperty(controllerProperty, fieldbusType, nodeRole, bCheckInstalled, vendorId, out adapterProperty);
        }

        /// <summary>
        /// A true result from GetControllerAdapterProperties always comes with a non-empty list, so
        /// the index-0 fallback is reachable only with at least one element. The first adapter
        /// whose vendor prefix equals vendorId, compared case-insensitively, is chosen; otherwise
        /// the first adapter is used.
        /// </summary>
        private bool GetControllerAdapterProperty(IDiaDeviceProperty controllerProperty, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, string vendorId, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (!GetControllerAdapterProperties(controllerProperty, fieldbusType, nodeRole, bCheckInstalled, out IList<IDiaFieldbusAdapterProperty> adapterProperties))
            {
                adapterProperty = _unknownAdapterProperty;
                return false;
            }

            foreach (var currentAdapter in adapterProperties)
            {
                if (string.Equals(GetVendorId(currentAdapter.Id), vendorId, StringComparison.OrdinalIgnoreCase))
                {
                    adapterProperty = currentAdapter;
                    return true;
                }
            }

            adapterProperty = adapterProperties[0];

            return true;
        }

        /// <summary>
        /// The out list starts empty, so callers get an empty list rather than null when the
        /// controller cannot be resolved.
        /// </summary>
        public bool GetControllerAdapterProperties(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, out IList<IDiaFieldbusAdapterProperty> adapterProperties)
        {
            adapterProperties = new List<IDiaFieldbusAdapterProperty>();
            if (!GetDeviceProperty(controllerId, out IDiaDeviceProperty controllerProperty))
            {
                return false;
            }

            return GetControllerAdapterProperties(controllerProperty, fieldbusType, nodeRole, bCheckInstalled, out adapterProperties);
        }

        /// <summary>
        /// DeviceSeries is a comma-separated list; each item is trimmed and compared ordinally and
        /// case-sensitively. Example: "AS, AH" with series "AH" splits into "AS" and " AH", trims
        /// the second to "AH", and matches.
        /// </summary>
        private bool IsSupportedFieldbusAdapter(IDiaFieldbusAdapterProperty adapterProperty, string deviceSeries)
        {
            return Array.Exists(Array.ConvertAll(adapterProperty.DeviceSeries.Split(','), str => str.Trim()), str => deviceSeries.Equals(str, StringComparison.Ordinal));
        }

        /// <summary>
        /// Steps run in a fixed order: the device must be a controller; adapters are matched by
        /// fieldbus, role and series; the entry for the controller's default adapter is replaced;
        /// and with bCheckInstalled, uninstalled adapters are upgraded or dropped. Returns true
        /// only when the final list is non-empty.
        /// </summary>
        private bool GetControllerAdapterProperties(IDiaDeviceProperty controllerProperty, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, out IList<IDiaFieldbusAdapterProperty> adapterProperties)
        {
            adapterProperties = new List<IDiaFieldbusAdapterProperty>();

            // Is controller
            if (controllerProperty.Id.DeviceCategory != DeviceCategory.Controller)
            {
                return false;
            }

            if (!GetDeviceAdapterProperties(controllerProperty, fieldbusType, nodeRole, out adapterProperties))
            {
                return false;
            }

            // If the controller names a default adapter for this fieldbus, the first list entry
            // that is the same device is swapped for a property built from that default. This
            // keeps its Software category and the controller's series.
            if (GetAdapterPropertyFromController(controllerProperty, fieldbusType, nodeRole, out IDiaFieldbusAdapterProperty adapterPropertyFromController))
            {
                for (int i = 0; i < adapterProperties.Count; i++)
                {
                    if (APEnvironment.DeviceTypeHelper.IsSameDevice(adapterPropertyFromController.Id, adapterProperties[i].Id))
                    {
                        adapterProperties[i] = adapterPropertyFromController;
                        break;
                    }
                }
            }

            // check Download Device to see if the adapter is installed
            if (!bCheckInstalled)
            {
                return true;
            }

            // Runs backwards so that RemoveAt does not shift the entries still to be visited.
            for (int i = adapterProperties.Count - 1; i >= 0; i--)
            {
                var adapterProperty = adapterProperties[i];
                if (APEnvironment.ElreViaDevRepo.GetDevice(adapterProperty.Id) == null)
                {
                    // An adapter whose exact identification is not installed is kept only if some
                    // installed version satisfies its CompatibleVersion; it is replaced by a clone
                    // carrying that newest version.
                    if (!GetLatestAdapterProperty(controllerProperty, ref adapterProperty))
                    {
                        adapterProperties.RemoveAt(i);
                    }
                    else
                    {
                        adapterProperties[i] = adapterProperty;
                    }
                }
            }

            return adapterProperties.Count > 0;
        }

        /// <summary>
        /// Succeeds only when the controller has a default device for the fieldbus type, that
        /// device resolves to an adapter with version checking, and the adapter's NodeRole equals
        /// the requested role. The result reuses the adapter's CompatibleVersion but takes its
        /// series from the controller.
        /// </summary>
        private bool GetAdapterPropertyFromController(IDiaDeviceProperty controllerProperty, FBusType fieldbusType, FieldbusNodeRole nodeRole, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            IDeviceIdentification defaultAdapter = controllerProperty.GetDefaultDevice(fieldbusType);
            if (defaultAdapter != null && GetAdapterProperty(defaultAdapter, true, out IDiaFieldbusAdapterProperty defaultAdapterProperty) && defaultAdapterProperty.NodeRole == nodeRole)
            {
                var devId = DeviceIdFactory.Create(defaultAdapter, DeviceCategory.Software);
                adapterProperty = new DiaFieldbusAdapterProperty(fieldbusType, nodeRole, controllerProperty.Series, devId, defaultAdapterProperty.CompatibleVersion);

                return true;
            }

            adapterProperty = _unknownAdapterProperty;
            return false;
        }

        /// <summary>
        /// Replaces adapterProperty only on success; on failure the caller's reference is left
        /// unchanged. Candidates are the descriptions ElreViaDevRepo returns for the controller's
        /// context that IsSameDevice matches with the adapter.
        /// </summary>
        private bool GetLatestAdapterProperty(IDiaDeviceProperty controllerProperty, ref IDiaFieldbusAdapterProperty adapterProperty)
        {
            IList<IDeviceDescription> adapterDescList = GetAllAdapterDescList(adapterProperty.Id, controllerProperty.Id);
            if (adapterDescList.Any() && GetLatestAdapterVersion(adapterDescList, adapterProperty.CompatibleVersion, out string latestVersion))
            {
                adapterProperty = ((DiaFieldbusAdapterProperty)adapterProperty).CloneWithVersion(latestVersion);
                return true;
            }

            return false;
        }

        /// <summary>
        /// FieldbusType is treated as bit flags, so any overlap with the requested type counts. The
        /// role must be equal, and an adapter without DeviceSeries never matches. A module adapter
        /// additionally has to be the controller itself, with a type and Id equal to the
        /// controller's and a controller version its CompatibleVersion accepts.
        /// </summary>
        private bool IsMatchedAdapter(IDiaDeviceProperty devProperty, FBusType fieldbusType, FieldbusNodeRole nodeRole, IDiaFieldbusAdapterProperty adapter)
        {
            if (((adapter.FieldbusType & fieldbusType) != 0) && (adapter.NodeRole == nodeRole))
            {
                if (string.IsNullOrEmpty(adapter.DeviceSeries))
                {
                    return false;
                }

                if (IsSupportedFieldbusAdapter(adapter, devProperty.Series))
                {
                    if (adapter.Id is IModuleIdentification)
                    {
                        if (!DeviceTypeHelper.IsSameDevice(devProperty.Id, adapter.Id.Type, adapter.Id.Id) ||
                            !IsCompatibleVersion(devProperty.Id.Version, adapter.CompatibleVersion))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the matching adapters from the static list. Module adapters that are the
        /// controller itself are cloned to carry the controller's version. The list is returned
        /// filled even when the controller supports none of the split fieldbus types and the result
        /// is false.
        /// </summary>
        private bool GetDeviceAdapterProperties(IDiaDeviceProperty devProperty, FBusType fieldbusType, FieldbusNodeRole nodeRole, out IList<IDiaFieldbusAdapterProperty> adapterProperties)
        {
            adapterProperties = new List<IDiaFieldbusAdapterProperty>();
            foreach (var currentAdapter in _adapterPropertyList)
            {
                if (IsMatchedAdapter(devProperty, fieldbusType, nodeRole, currentAdapter))
                {
                    adapterProperties.Add(currentAdapter);
                }
            }

            if (adapterProperties.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < adapterProperties.Count; i++)
            {
                if ((adapterProperties[i].Id is IModuleIdentification) &&
                    DeviceTypeHelper.IsSameDevice(devProperty.Id, adapterProperties[i].Id.Type, adapterProperties[i].Id.Id))
                {
                    adapterProperties[i] = ((DiaFieldbusAdapterProperty)adapterProperties[i]).CloneWithVersion(devProperty.Id.Version);
                }
            }

            // check bus sort correct
            var fbusTypeList = APEnvironment.FieldbusHelper.SplitFieldbusType(fieldbusType);
            // The requested type may combine several buses; SplitFieldbusType breaks it apart, and
            // one supported bus is enough.
            foreach (var currentFbusType in fbusTypeList)
            {
                if (devProperty.IsSupportedFieldbus(currentFbusType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches type, Id and module with an empty version argument, giving the candidates that
        /// GetAdapterProperty filters by CompatibleVersion afterwards.
        /// </summary>
        private IEnumerable<IDiaFieldbusAdapterProperty> GetAdapterPropertyList(int type, string id, string moduleId)
        {
            var foundAdapters = new List<IDiaFieldbusAdapterProperty>();
            foreach (var currentAdapter in _adapterPropertyList)
            {
                if (DeviceTypeHelper.IsSameDevice(currentAdapter.Id, type, id, string.Empty, moduleId))
                {
                    foundAdapters.Add(currentAdapter);
                }
            }

            return foundAdapters;
        }

        /// <summary>
        /// Same scan as GetAdapterPropertyList but with IsCompatibleDevice and no module, used for
        /// the compatible-adapter lookup.
        /// </summary>
        private IEnumerable<IDiaFieldbusAdapterProperty> GetCompatibleAdapterPropertyList(int type, string id)
        {
            var foundAdapters = new List<IDiaFieldbusAdapterProperty>();
            foreach (var currentAdapter in _adapterPropertyList)
            {
                if (DeviceTypeHelper.IsCompatibleDevice(currentAdapter.Id, type, id, string.Empty))
                {
                    foundAdapters.Add(currentAdapter);
                }
            }

            return foundAdapters;
        }

        /// <summary>
        /// Resolves the controller and the adapter, recomputes the adapters the controller accepts
        /// for that adapter's fieldbus and role, and then requires the adapter to be among them.
        /// Failures after that point return false while adapterProperty still holds the property
        /// found by GetProperty, not the unknown sentinel.
        /// </summary>
        public bool GetAdapterProperty(IDeviceIdentification controllerId, IDeviceIdentification adapterId, bool bCheckInstalled, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            adapterProperty = _unknownAdapterProperty;

            IDiaDeviceProperty controllerProperty = null;
            if (!GetProperty(controllerId, adapterId, ref controllerProperty, ref adapterProperty))
            {
                return false;
            }

            if (adapterProperty == null)
            {
                return false;
            }

            if (!GetDeviceAdapterProperties(controllerProperty, adapterProperty.FieldbusType, adapterProperty.NodeRole, out IList<IDiaFieldbusAdapterProperty> adapterPropertys))
            {
                return false;
            }

            var adapterProp = adapterPropertys.FirstOrDefault(ap => DeviceTypeHelper.IsSameDevice(ap.Id, adapterId));
            if (adapterProp == null)
            {
                return false;
            }

            // bCheckInstalled requires the exact adapter identification, version included, to be
            // present in ElreViaDevRepo.
            if (bCheckInstalled && APEnvironment.ElreViaDevRepo.GetDevice(adapterId) == null)
            {
                return false;
            }

            // Checks the requested adapter version against the controller-specific entry's
            // CompatibleVersion, which for a module adapter may be a clone with the controller's
            // version.
            if (bCheckVersion && !IsCompatibleVersion(adapterId.Version, adapterProp.CompatibleVersion))
            {
                return false;
            }

            adapterProperty = adapterProp;
            return true;
        }

        /// <summary>
        /// Both identifications must be non-null. The controller lookup checks versions, but the
        /// adapter lookup does not, so any version of a known adapter resolves here.
        /// </summary>
        private bool GetProperty(IDeviceIdentification controllerId, IDeviceIdentification adapterId, ref IDiaDeviceProperty devProperty, ref IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (controllerId == null || adapterId == null)
            {
                return false;
            }

            if (!GetDeviceProperty(controllerId, out devProperty) ||
                !GetAdapterProperty(adapterId, false, out adapterProperty))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The module Id is passed only when the identification is a module identification, and
        /// null otherwise.
        /// </summary>
        public bool GetAdapterProperty(IDeviceIdentification adapterId, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (adapterId == null)
            {
                adapterProperty = _unknownAdapterProperty;
                return false;
            }

            IModuleIdentification moduleId = adapterId as IModuleIdentification;

            return GetAdapterProperty(adapterId.Type, adapterId.Id, adapterId.Version, moduleId?.ModuleId, bCheckVersion, out adapterProperty);
        }

        public bool GetCompatibleAdapterProperty(IDeviceIdentification adapterId, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (adapterId == null)
            {
                adapterProperty = _unknownAdapterProperty;
                return false;
            }

            return GetCompatibleAdapterProperty(adapterId.Type, adapterId.Id, adapterId.Version, out adapterProperty);
        }

        /// <summary>
        /// Exact search over the static list, version included. On a miss it yields null, unlike
        /// the public overloads, which hand back the unknown sentinel.
        /// </summary>
        private bool GetAdapterProperty(int type, string id, string version, string moduleId, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            // Search static definition
            foreach (var currentAdapter in _adapterPropertyList)
            {
                if (DeviceTypeHelper.IsSameDevice(currentAdapter.Id, type, id, version, moduleId))
                {
                    adapterProperty = currentAdapter;
                    return true;
                }
            }

            adapterProperty = null;
            return false;
        }

        /// <summary>
        /// Tries the exact match first. Without version checking, any version of the same type, Id
        /// and module is accepted, and the first in list order wins. With checking, the first
        /// candidate whose CompatibleVersion admits the requested version is cloned to carry that
        /// version. An empty version is admitted by every candidate.
        /// </summary>
        private bool GetAdapterProperty(int type, string id, string version, string moduleId, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (GetAdapterProperty(type, id, version, moduleId, out adapterProperty))
            {
                return true;
            }

            // Getting the adapter property from the same ID and moduleID
            if (bCheckVersion == false)
            {
                IEnumerable<IDiaFieldbusAdapterProperty> foundAdapterList = GetAdapterPropertyList(type, id, moduleId);
                if (foundAdapterList.Any())
                {
                    adapterProperty = foundAdapterList.First();
                    return true;
                }
            }
            else
            {
                var foundAdapterList = GetAdapterPropertyList(type, id, moduleId);
                if (foundAdapterList.Any())
                {
                    foreach (var currentAdapter in foundAdapterList)
                    {
                        // Candidates come from _adapterPropertyList, and this cast and the
                        // CloneWithVersion below need the concrete DiaFieldbusAdapterProperty
                        // type.
                        DiaFieldbusAdapterProperty adapter = currentAdapter as DiaFieldbusAdapterProperty;

                        if (IsCompatibleVersion(version, adapter.CompatibleVersion))
                        {
                            adapterProperty = adapter.CloneWithVersion(version);

                            return true;
                        }
                    }
                }
            }

            adapterProperty = _unknownAdapterProperty;
            return false;
        }

        /// <summary>
        /// Exact match with no module first, then any adapter IsCompatibleDevice accepts for the
        /// type and Id, taken in list order and cloned to the requested version.
        /// </summary>
        private bool GetCompatibleAdapterProperty(int type, string id, string version, out IDiaFieldbusAdapterProperty adapterProperty)
        {
            // Search static definition
            if (GetAdapterProperty(type, id, version, null, out adapterProperty))
            {
                return true;
            }

            var foundAdapterList = GetCompatibleAdapterPropertyList(type, id);
            if (foundAdapterList.Any())
            {
                foreach (var currentAdapter in foundAdapterList)
                {
                    var adapter = currentAdapter as DiaFieldbusAdapterProperty;

                    if (IsCompatibleVersion(version, adapter.CompatibleVersion))
                    {
                        adapterProperty = adapter.CloneWithVersion(version);

                        return true;
                    }
                }
            }

            adapterProperty = _unknownAdapterProperty;
            return false;
        }
        #endregion Adapter property

        /// <summary>
        /// The defaults stay in the out values when the lookup fails. A device or coupler with
        /// ports is reported as master of its first port's fieldbus. Otherwise the identification
        /// is treated as an adapter with version checking, and its own type and role are returned.
        /// </summary>
        public bool GetFieldbusInfo(IDeviceIdentification adapterId, out FBusType fieldbusType, out FieldbusNodeRole nodeRole)
        {
            fieldbusType = FBusType.UnKnown;
            nodeRole = FieldbusNodeRole.Slave;
            if (adapterId == null)
            {
                return false;
            }

            if (GetDeviceProperty(adapterId, out IDiaDeviceProperty devProp))
            {
                if (devProp.Id.DeviceCategory == DeviceCategory.Device || devProp.Id.DeviceCategory == DeviceCategory.Coupler)
                {
                    if (devProp.PortList.Any())
                    {
                        fieldbusType = devProp.PortList.First().Fieldbus;
                        nodeRole = FieldbusNodeRole.Master;
                        return true;
                    }
                }
            }

            if (GetAdapterProperty(adapterId, true, out IDiaFieldbusAdapterProperty devProperty))
            {
                fieldbusType = devProperty.FieldbusType;
                nodeRole = devProperty.NodeRole;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Yields one inner list per device, keeping the map's per-device order (newest first where
        /// versions parse). The filter applies per version, and devices with no passing version are
        /// omitted. A null filter keeps everything.
        /// </summary>
        public IList<IList<IDiaDeviceProperty>> GetSortedVersionDevices(Predicate<IDiaDeviceProperty> filter)
        {
            List<IList<IDiaDeviceProperty>> result = new List<IList<IDiaDeviceProperty>>();
            foreach (var current in _devicePropertyMap)
            {
                List<IDiaDeviceProperty> versionGroupList = new List<IDiaDeviceProperty>();
                foreach (var devProp in current.Value)
                {
                    if (filter == null || filter(devProp))
                    {
                        versionGroupList.Add(devProp);
                    }
                }

                if (versionGroupList.Any())
                {
                    result.Add(versionGroupList);
                }
            }

            return result;
        }

        /// <summary>
        /// The filter is applied only to each device's first stored entry; when that passes, every
        /// version of the device is added, flattened into one list.
        /// </summary>
        public IList<IDiaDeviceProperty> GetAllDevices(Predicate<IDiaDeviceProperty> filter)
        {
            var result = new List<IDiaDeviceProperty>();
            foreach (var current in _devicePropertyMap)
            {
                if (filter == null || filter(current.Value[0]))
                {
                    result.AddRange(current.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Taken straight from the provider, so it can be read only after
        /// OnAllSystemInstancesAvailable has created it.
        /// </summary>
        public FBusType SupportedFieldbusType => DeltaDeviceInfoProvider.SupportedFieldbusType;

        #region Private methods
        private void OnEngineInitialized()
        {
            // Unsubscribes before reloading, so the first load runs once per subscription.
            APEnvironment.Engine.Initialized -= OnEngineInitialized;
            Reload();
        }

        /// <summary>
        /// Load must run before LoadAllDefaultDevices, which walks the rebuilt map and needs
        /// IsInstalled to be set.
        /// </summary>
        private void Reload()
        {
            Load();

            LoadAllDefaultDevices();
        }

        /// <summary>
        /// Rebuilds all state from scratch. The adapters are brought up to date before device
        /// properties are populated, and properties are then inserted one by one so that each
        /// device's list ends up version-sorted.
        /// </summary>
        protected void Load()
        {
            _devicePropertyMap.Clear();
            _compatibleDevPropertyMap.Clear();
            _adapterPropertyList = null;

            IList<IDiaDeviceProperty> devPropList;
            DeltaDeviceInfoProvider.Load(out devPropList, out _adapterPropertyList);

            // sync adapters exist in DeviceRepositor to the latest version
            LoadLatestAdapters();

            // populate the left devices
            var wholeList = PopulateDevicePropertyListWithAllVersion(devPropList);
            foreach (var current in wholeList)
            {
                AddDevProperty(current as DiaDeviceProperty);
            }
        }

        /// <summary>
        /// Entries with Type 0 or an empty Id are dropped, so every stored key has an Id for the
        /// comparer to hash. The first version for a device starts a new list; later versions are
        /// placed by AddDevPropertyWithSortedVersion, or appended when their version does not
        /// parse.
        /// </summary>
        private void AddDevProperty(DiaDeviceProperty newDevProperty)
        {
            if (newDevProperty.DeviceId.Type == 0 || string.IsNullOrEmpty(newDevProperty.DeviceId.Id))
            {
                return;
            }

            if (!_devicePropertyMap.TryGetValue(newDevProperty.DeviceId, out List<IDiaDeviceProperty> devicePropertyList))
            {
                devicePropertyList = new List<IDiaDeviceProperty>();
                devicePropertyList.Add(newDevProperty);
                _devicePropertyMap.Add(newDevProperty.DeviceId, devicePropertyList);
                return;
            }

            Version newDevVesion = ParseVersion(newDevProperty.DeviceId.Version);
            if (newDevVesion != null)
            {
                AddDevPropertyWithSortedVersion(newDevVesion, newDevProperty, devicePropertyList);
            }
            else
            {
                devicePropertyList.Add(newDevProperty);
            }
        }

        /// <summary>
        /// Keeps the list in descending version order, skipping entries whose version does not
        /// parse. Example: list 2.0, 1.0 with new 1.5: at i=0, 1.5 &gt; 2.0 fails; at i=1, 1.5 &gt;
        /// 1.0 holds, so it is inserted there, giving 2.0, 1.5, 1.0. An equal version replaces the
        /// existing entry unless the new one is HideInCatalogue, in which case the old entry stays.
        /// </summary>
        protected void AddDevPropertyWithSortedVersion(Version newDevVersion, IDiaDeviceProperty newDevProperty, IList<IDiaDeviceProperty> devPropertyList)
        {
            if (devPropertyList == null || newDevProperty == null)
            {
                return;
            }

            for (int i = 0; i < devPropertyList.Count; i++)
            {
                IDiaDeviceProperty current = devPropertyList[i];
                Version currentVersion = ParseVersion(current.Id.Version);
                if (currentVersion == null)
                {
                    continue;
                }

                if (newDevVersion > currentVersion)
                {
                    devPropertyList.Insert(i, newDevProperty);
                    return;
                } else if(newDevVersion == currentVersion)
                {
                    if (!newDevProperty.HideInCatalogue)
                    {
                        devPropertyList.RemoveAt(i);
                        devPropertyList.Insert(i, newDevProperty);
                    }                    
                    return;
                }
            }

            devPropertyList.Add(newDevProperty);
        }
        #endregion Private methods

        /// <summary>
        /// Either side empty counts as compatible, so a property with no CompatibleVersion accepts
        /// every version. Otherwise CompatibleVersionFilter decides.
        /// </summary>
        private bool IsCompatibleVersion(string version, string compatibleVersion)
        {
            if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(compatibleVersion))
            {
                return true;
            }

            var matcher = new CompatibleVersionFilter(compatibleVersion);
            return matcher.Match(version);
        }

        /// <summary>
        /// System.Version.TryParse needs two to four numeric parts. "01.00.00" gives 1.0.0, while
        /// "1" or text with letters gives null, which callers treat as not comparable.
        /// </summary>
        internal Version ParseVersion(string stVersion)
        {
            Version version;
            if (Version.TryParse(stVersion, out version))
            {
                return version;
            }

            return null;
        }

        /// <summary>
        /// An identification counts as compatible if it resolves either as an adapter or as a
        /// device, with version checking on for both.
        /// </summary>
        public bool IsCompatibleDevice(IDeviceIdentification deviceId)
        {
            if (GetAdapterProperty(deviceId, true, out IDiaFieldbusAdapterProperty prop))
            {
                return true;
            }

            if (GetDeviceProperty(deviceId, true, out IDiaDeviceProperty devProp))
            {
                return true;
            }

            return false;
        }

        public void ShowDeviceRepoWizard()
        {
            DeviceRepoUIService.ShowDeviceRepoWizard();
        }

        public IList<IDiaFieldbusAdapterProperty2> GetAllAdapters()
        {
            return _adapterPropertyList;
        }

        protected IDiaDevicePropertyFactory DiaDevicePropertyFactory => APEnvironment.DiaDevicePropertyFactory;

        /// <summary>
        /// Expects ElreViaDevRepo to already hold the description for deviceId. The change only
        /// takes effect after InvokeDeviceRepoUpdated: a known property with a ConfigType, or a
        /// provider that accepts the description, marks the catalogue dirty, and anything else is
        /// reported as an information message.
        /// </summary>
        internal void AddDevice2Repo(IDeviceIdentification deviceId)
        {
            IDeviceDescription deviceDesc = APEnvironment.ElreViaDevRepo.GetDevice(deviceId);
            if (deviceDesc.HideInCatalogue)
            {
                return;
            }

            if (GetDeviceProperty(deviceId, false, out IDiaDeviceProperty newDevProperty)
                && newDevProperty.ConfigType != ProductConfigType.None)
            {
                _forceRefresh = true;
                return;
            }

            if (DeltaDeviceInfoProvider.AddDevice2Repo(deviceDesc))
            {
                _forceRefresh = true;
                return;
            }

            APEnvironment.MsgStorage.AddMessage(
                    APEnvironment.DevicesMsgCategory, APEnvironment.MessageFactory.Create(
                        PELTELOR.ElreVia.Core.Messages.Severity.Information,
                        string.Format(CultureInfo.CurrentCulture, Resource.PRODUCT_REPO_INVALID_SLAVE_DEVICE, deviceDesc.DeviceInfo.Name),
                        Guid.Empty));
        }

        /// <summary>
        /// Clears IsInstalled on the cached property right away, but the full state only changes on
        /// the next InvokeDeviceRepoUpdated. The provider is asked to drop its record only when no
        /// configured property was found.
        /// </summary>
        internal void RemoveDeviceFromRepo(IDeviceIdentification deviceId)
        {
            if (GetDeviceProperty(deviceId, false, out IDiaDeviceProperty devProperty))
            {
                devProperty.IsInstalled = false;

                if (devProperty.ConfigType != ProductConfigType.None)
                {
                    _forceRefresh = true;
                    return;
                }
            }

            if (DeltaDeviceInfoProvider.RemoveDeviceInfo(deviceId))
            {
                _forceRefresh = true;
            }
        }

        /// <summary>
        /// The dirty flag is cleared whether or not a refresh happened, so pending changes are
        /// applied by at most one call. Passing forceRefresh reloads even without pending changes.
        /// </summary>
        internal void InvokeDeviceRepoUpdated(bool forceRefresh = false)
        {
            if (forceRefresh || _forceRefresh)
            {
                DeltaDeviceInfoProvider.Save();

                Reload();

                APEnvironment.EventMgr.RaiseEvent(EventNameConstants.PRODUCT_LIST_DEVICE_REPO_CHANGED, APEnvironment.DiaDeviceRepo, EventArgs.Empty);
            }

            _forceRefresh = false;
        }

        #region IEventSource
        public EventCategory Category => EventCategory.DeviceRepo;

        public void PublishEvents()
        {
            APEnvironment.EventMgr.AddEventPublisher(EventNameConstants.PRODUCT_LIST_DEVICE_REPO_CHANGED, new EventPublisher<EventArgs>(this));
        }

        public void RevokeEvents()
        {
            APEnvironment.EventMgr.RemoveEventPublisher(EventNameConstants.PRODUCT_LIST_DEVICE_REPO_CHANGED);
        }
        #endregion IEventSource

        #region Helper

        /// <summary>
        /// Among descriptions whose version the CompatibleVersion filter accepts, picks the
        /// highest. Pairs where both parse compare as System.Version, otherwise as
        /// invariant-culture strings. Example: "1.10.0" beats "1.9.0" numerically, although a
        /// string comparison would rank "1.9.0" higher. An empty compatibleVer or no accepted
        /// version returns false.
        /// </summary>
        private bool GetLatestAdapterVersion(IList<IDeviceDescription> adapterDescList, string compatibleVer, out string latestVersion)
        {
            latestVersion = null;

            if (string.IsNullOrEmpty(compatibleVer))
            {
                return false;
            }

            var versionFilter = new CompatibleVersionFilter(compatibleVer);

            var candidateVersions = adapterDescList.Where(adapterDesc => versionFilter.Match(adapterDesc.DeviceIdentification.Version))
                                           .Select(adapterDesc => adapterDesc.DeviceIdentification.Version);

            if (candidateVersions == null || !candidateVersions.Any())
            {
                return false;
            }

            latestVersion = candidateVersions.First();

            foreach (var currentVersion in candidateVersions)
            {
                Version current = ParseVersion(currentVersion);
                Version latest = ParseVersion(latestVersion);
                bool isNewer = (current != null && latest != null)
                    ? current > latest
                    : string.Compare(currentVersion, latestVersion, StringComparison.InvariantCulture) > 0;
                if (isNewer)
                {
                    latestVersion = currentVersion;
                }
            }

            return true;
        }

        /// <summary>
        /// Mirrors GetDeviceProperty's order but works on the raw provider list: exact version,
        /// then first compatible version cloned to the requested version. The compatible-Id
        /// fallback is used only when no entry is the same device at all.
        /// </summary>
        private bool TryPopulateDeviceProperty(IDeviceIdentification deviceId, IList<IDiaDeviceProperty> devicePropertyList, out IDiaDeviceProperty newDevProperty)
        {
            newDevProperty = null;

            var foundDevs = devicePropertyList.Where(devProperty => DeviceTypeHelper.IsSameDevice(devProperty.Id, deviceId));
            if (!foundDevs.Any())
            {
                newDevProperty = GetCompatibleIdDevice(deviceId);
                return newDevProperty != null;
            }

            // find the device with the same version first
            var matchedDevProperty = foundDevs.FirstOrDefault(devProperty => deviceId.Version.Equals(devProperty.Id.Version, StringComparison.OrdinalIgnoreCase));
            if (matchedDevProperty != null)
            {
                newDevProperty = matchedDevProperty;
                return true;
            }

            var compatibleDevProperty = GetCompatibleVersionDevice(deviceId, foundDevs);
            if (compatibleDevProperty != null)
            {
                newDevProperty = ((DiaDeviceProperty)compatibleDevProperty).CloneWithVersion(deviceId.Version);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs in three passes: reset IsInstalled and index every entry by compatible Id; resolve
        /// each installed description to a property, attach the description and mark it installed;
        /// then append entries that stayed uninstalled. The reset in the first pass is needed so
        /// that an entry matched in the second pass is not appended a second time in the third.
        /// </summary>
        private IList<IDiaDeviceProperty> PopulateDevicePropertyListWithAllVersion(IList<IDiaDeviceProperty> devicePropertyList)
        {
            // It's necessary to set everything as uninstalled first
            foreach (var current in devicePropertyList)
            {
                current.IsInstalled = false;

                if (PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(current.Id.Id, current.Id.Version, true, out string deviceCompatibleId))
                {
                    if (_compatibleDevPropertyMap.TryGetValue(deviceCompatibleId, out List<IDiaDeviceProperty> devPropertyList))
                    {
                        devPropertyList.Add(current);
                    }
                    else
                    {
                        _compatibleDevPropertyMap.Add(deviceCompatibleId, new List<IDiaDeviceProperty> { current });
                    }
                }
            }

            var devList = new List<IDiaDeviceProperty>();
            foreach (IDeviceDescription currentDevDesc in APEnvironment.ElreViaDevRepo.GetAllDevices())
            {
                if (TryPopulateDeviceProperty(currentDevDesc.DeviceIdentification, devicePropertyList, out IDiaDeviceProperty newDevProperty))
                {
                    (newDevProperty as DiaDeviceProperty).DeviceDescription = currentDevDesc;
                    newDevProperty.IsInstalled = true;
                    devList.Add(newDevProperty);
                }
            }

            foreach (var current in devicePropertyList)
            {
                if (!current.IsInstalled)
                {
                    devList.Add(current);
                }
            }

            return devList;
        }

        #region load fieldbus default devices
        /// <summary>
        /// A device list counts as a controller by the category of its first entry, and only
        /// installed versions get their fieldbus defaults filled.
        /// </summary>
        private void LoadAllDefaultDevices()
        {
            foreach (var current in _devicePropertyMap)
            {
                var devPropertyList = current.Value;
                if (devPropertyList.Any() && devPropertyList[0].Id.DeviceCategory == DeviceCategory.Controller)
                {
                    foreach (var devProperty in devPropertyList)
                    {
                        if (devProperty.IsInstalled)
                        {
                            IList<IDeviceIdentification> defaultDevIdList = DeviceTypeHelper.GetDefaultDevices(devProperty.Id);
                            this.SetFieldbusDefaultDevices(devProperty as DiaDeviceProperty, defaultDevIdList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Module identifications and devices missing from ElreViaDevRepo are skipped. The first
        /// default found for each adapter fieldbus type is kept, and later ones for the same type
        /// are ignored.
        /// </summary>
        private void SetFieldbusDefaultDevices(DiaDeviceProperty devProperty, IList<IDeviceIdentification> defaultDevIdList)
        {
            foreach (var deviceId in defaultDevIdList)
            {
                if (deviceId is IModuleIdentification ||
                    APEnvironment.ElreViaDevRepo.GetDevice(deviceId) == null)
                {
                    continue;
                }

                if (!this.GetAdapterProperty(deviceId, false, out IDiaFieldbusAdapterProperty adapterProperty))
                {
                    continue;
                }

                if (!devProperty.DefaultDeviceMap.ContainsKey(adapterProperty.FieldbusType))
                {
                    devProperty.DefaultDeviceMap.Add(adapterProperty.FieldbusType, deviceId);
                }
            }
        }
        #endregion load fieldbus default devices

        /// <summary>
        /// Clones the indexed property onto the caller's identification, so the result reports the
        /// requested Id and version. Installed means that ElreViaDevRepo holds that exact
        /// identification.
        /// </summary>
        protected IDiaDeviceProperty GetCompatibleIdDevice(IDeviceIdentification deviceId)
        {
            var originalDevProperty = GetOriginalCompatibleIdDevice(deviceId);
            if (originalDevProperty == null)
            {
                return null;
            }

            DiaDeviceProperty devProp = (originalDevProperty as DiaDeviceProperty).CloneWithDevice(deviceId);
            devProp.IsInstalled = (APEnvironment.ElreViaDevRepo.GetDevice(deviceId) != null);

            return devProp;
        }

        /// <summary>
        /// Among the properties sharing the compatible Id, the first with the same Type and a
        /// matching module identity (see CheckID) is returned.
        /// </summary>
        private IDiaDeviceProperty GetOriginalCompatibleIdDevice(IDeviceIdentification deviceId)
        {
            if (!PelreLin.FenlaRex.ControlLib.Utility.Utility.GetCompatibleId(deviceId.Id, deviceId.Version, false, out string deviceCompatibleId))
            {
                return null;
            }

            var moduleId = deviceId as IModuleIdentification;

            if (!_compatibleDevPropertyMap.TryGetValue(deviceCompatibleId, out List<IDiaDeviceProperty> devPropertys))
            {
                return null;
            }

            foreach (var devProperty in devPropertys)
            {
                if (devProperty.Id.Type != deviceId.Type)
                {
                    continue;
                }

                var findModuleId = devProperty.Id as IModuleIdentification;
                if (CheckID(moduleId, findModuleId))
                {
                    return devProperty;
                }
            }

            return null;
        }

        /// <summary>
        /// Both plain devices match, and two modules match when their ModuleId strings are equal
        /// ignoring case. A module never matches a plain device.
        /// </summary>
        private bool CheckID(IModuleIdentification moduleId, IModuleIdentification devPropModuleId)
        {
            if (moduleId == null && devPropModuleId == null)
            {
                return true;
            }
            else if (moduleId != null && devPropModuleId != null && string.Equals(devPropModuleId.ModuleId, moduleId.ModuleId, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first entry in list order whose CompatibleVersion admits the requested
        /// version; an empty version on either side matches the first entry.
        /// </summary>
        private IDiaDeviceProperty GetCompatibleVersionDevice(IDeviceIdentification deviceId, IEnumerable<IDiaDeviceProperty> devicesWithSameTypeAndId)
        {
            foreach (var current in devicesWithSameTypeAndId)
            {
                if (IsCompatibleVersion(deviceId.Version, current.CompatibleVersion))
                {
                    return current;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks only at descriptions ElreViaDevRepo returns for the context device, and removes
        /// duplicates with Contains.
        /// </summary>
        protected IList<IDeviceDescription> GetAllAdapterDescList(IDeviceIdentification deviceId, IDeviceIdentification contextDeviceId)
        {
            IDeviceCollection allDeviceDescs = APEnvironment.ElreViaDevRepo.GetAllDevices(contextDeviceId);

            var devList = new List<IDeviceDescription>();
            foreach (IDeviceDescription devDesc in allDeviceDescs)
            {
                if (DeviceTypeHelper.IsSameDevice(devDesc.DeviceIdentification, deviceId, false))
                {
                    if (!devList.Contains(devDesc))
                    {
                        devList.Add(devDesc);
                    }
                }
            }

            return devList;
        }

        /// <summary>
        /// True only for the same device, a version accepted by the adapter's CompatibleVersion,
        /// both versions parseable, and the description strictly newer. Example: adapter 1.0.0 and
        /// description 1.2.0 within range give true; 1.0.0 against 1.0.0 gives false.
        /// </summary>
        private bool IsLatestAdapterVersion(IDeviceDescription adapterDesc, IDiaFieldbusAdapterProperty adapterProperty)
        {
            if (!DeviceTypeHelper.IsSameDevice(adapterDesc.DeviceIdentification, adapterProperty.Id, false))
            {
                return false;
            }

            var versionFilter = new CompatibleVersionFilter(adapterProperty.CompatibleVersion);
            if (!versionFilter.Match(adapterDesc.DeviceIdentification.Version))
            {
                return false;
            }

            var newVersion = ParseVersion(adapterDesc.DeviceIdentification.Version);
            if (newVersion == null)
            {
                return false;
            }

            var originalVersion = ParseVersion(adapterProperty.Id.Version);
            if (originalVersion == null)
            {
                return false;
            }

            return (newVersion > originalVersion);
        }

        /// <summary>
        /// Compares every installed description with every static adapter and passes newer
        /// compatible versions to UpdateVersion. Load runs this before device population, so the
        /// adapters reflect what is installed when controllers later resolve them.
        /// </summary>
        protected void LoadLatestAdapters()
        {
            var allDeviceDescs = APEnvironment.ElreViaDevRepo.GetAllDevices();
            foreach (IDeviceDescription currentDevDesc in allDeviceDescs)
            {
                foreach (var currentAdapter in _adapterPropertyList)
                {
                    if (IsLatestAdapterVersion(currentDevDesc, currentAdapter))
                    {
                        currentAdapter.UpdateVersion(currentDevDesc.DeviceIdentification.Version);
                    }
                }
            }
        }
        /// <summary>
        /// Shared helper instance used for all same-device and compatibility checks, including the
        /// map comparer.
        /// </summary>
        protected IDeviceTypeHelper DeviceTypeHelper => PelreLin.FenlaRex.Core.Utilities.DeviceTypeHelper.Instance;
        /// <summary>
        /// Repeat calls do nothing after the first. Managed cleanup disposes the provider and
        /// withdraws the published change event.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                DeltaDeviceInfoProvider?.Dispose();
                RevokeEvents();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Helper

        /// <summary>
        /// Equality follows DeviceTypeHelper.IsSameDevice, while the hash uses only Type and the
        /// lowercased Id. Any two identifications that IsSameDevice treats as equal must therefore
        /// share Type and the Id ignoring case, or lookups in _devicePropertyMap miss.
        /// </summary>
        private class DeviceIdComparer : EqualityComparer<IDeviceIdentification>
        {
            public override bool Equals(IDeviceIdentification id1, IDeviceIdentification id2)
            {
                return (PelreLin.FenlaRex.Core.Utilities.DeviceTypeHelper.Instance.IsSameDevice(id1, id2));
            }

            public override int GetHashCode(IDeviceIdentification id)
            {
                return HashCode.Combine(id.Type, id.Id.ToLower());
            }
        }
    }
}
