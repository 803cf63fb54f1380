/*
 * Provides the high-speed I/O editor configuration as one shared instance, loaded once from a JSON
 * resource embedded in the assembly through APEnvironment.ConfigDataFactory. Most interface
 * members pass straight through to that loaded data. On top of it, the class finds the target
 * device for an editor by the device's root controller and a subcategory. It reads extra settings
 * from that target's CustomizedData dictionary: where to read a version parameter, online help
 * URLs and validation rules. Nested values there are turned back into JSON text with ToString and
 * parsed again with Newtonsoft.Json.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    internal class EditorConfigData : IHsioEditorConfigData, IEditorConfigData
    {
        #region Constants

        /// <summary>
        /// Full manifest name of the embedded resource; GetManifestResourceStream returns null if
        /// the name does not match, and that null is then passed to the factory.
        /// </summary>
        private const string CONFIG_DATA_RESOURCE_NAME =
            "PelreLin.FenlaRex.HighSpeedIO.ConfigData.EditorConfig.json";

        private const string VALIDATION_OBJ = "validation";

        #endregion

        #region Static Variables

        /// <summary>
        /// Static, so all instances and subclasses share the parsed config; it is filled on first
        /// use without locking.
        /// </summary>
        private static IEditorConfigData _configData;
        /// <summary>
        /// Backs Instance; created on first read, also without locking.
        /// </summary>
        private static IHsioEditorConfigData _instance;

        #endregion

        /// <summary>
        /// Protected so callers go through Instance while subclasses can still be built.
        /// </summary>
        protected EditorConfigData() { }

        #region Properties

        protected static IEditorConfigData ConfigData
        {
            get
            {
                // Loads only while the cache is null, so a factory result of null causes another
                // load on the next access.
                if (null == _configData)
                {
                    using (Stream stream = typeof(EditorConfigData).Assembly.GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME))
                    {
                        _configData = APEnvironment.ConfigDataFactory.CreateEditorConfigData(stream);
                    }
                }

                return _configData;
            }
        }

        #endregion

        #region IHsioEditorConfigData Members

        public static IHsioEditorConfigData Instance
        {
            get
            {
                _instance = _instance ?? new EditorConfigData();
                return _instance;
            }
        }

        #endregion

        #region IEditorConfigData Members

        public bool CanMatchDevice(IDeviceIdentification id, string subcategory)
        {
            return ConfigData.CanMatchDevice(id, subcategory);
        }

        public bool ContainsParam(string subcategory, long paramId)
        {
            return ConfigData.ContainsParam(subcategory, paramId);
        }

        public IEnumerable<IDeviceEditorInfo> GetDeviceEditorInfo()
        {
            return ConfigData.GetDeviceEditorInfo();
        }

        /// <summary>
        /// Returns true as soon as a target device is found, even if it has no help settings; urls
        /// is then null because the parser leaves OnlineHelpUrls unset.
        /// </summary>
        public bool GetOnlineHelpUrls(IDeviceObject parentDevObj, string subcategory, out IEnumerable<string> urls)
        {
            ITargetDevice dev;

            if (this.GetTargetDevice(parentDevObj, subcategory, out dev))
            {
                OnlineHelpUrlsParser onlineHelpUrlParser = new OnlineHelpUrlsParser((Dictionary<string, object>)dev.CustomizedData);
                urls = onlineHelpUrlParser.OnlineHelpUrls;
                return true;
            }
            urls = null;
            return false;
        }

        /// <summary>
        /// Builds the identification of the device an editor targets. The version comes from a
        /// parameter of parentDevObj when CustomizedData names one, otherwise from the parent's
        /// non-simulated identification. A target with no ids gives false and a null id.
        /// </summary>
        public bool GetDeviceIdentification(IDeviceObject parentDevObj, string subcategory, out IDeviceIdentification id)
        {
            ITargetDevice dev;

            if ((this.GetTargetDevice(parentDevObj, subcategory, out dev)) && (dev.Ids.Count > 0))
            {
                VersionParamLocation versionParam = new VersionParamLocation((Dictionary<string, object>)dev.CustomizedData);
                string devVersion = GetDeviceVersion(parentDevObj, versionParam);

                // An empty string from GetDeviceVersion means there is no version location or the
                // value could not be read, so the parent's own version is used.
                if (string.IsNullOrEmpty(devVersion))
                {
                    devVersion = (parentDevObj as IDeviceObject5).DeviceIdentificationNoSimulation.Version;
                }

                // With exactly one id, that id is used directly; ModuleId decides between a device
                // and a module identification.
                if (1 == dev.Ids.Count)
                {
                    if (string.IsNullOrEmpty(dev.ModuleId))
                    {
                        id = APEnvironment.DeviceRepository.CreateDeviceIdentification(dev.Type, dev.Ids[0], devVersion);
                    }
                    else
                    {
                        id = APEnvironment.DeviceRepository.CreateModuleIdentification(dev.Type, dev.Ids[0], devVersion, dev.ModuleId);
                    }
                }
                else
                {
                    // With several ids none of them is used: a module identification is built from
                    // the root controller's id plus the target's ModuleId.
                    var rootController = APEnvironment.PSHelper.GetRootController(parentDevObj.MetaObject.ObjectGuid, parentDevObj.MetaObject.ProjectHandle) as IDeviceObject5;
                    id = APEnvironment.DeviceRepository.CreateModuleIdentification(dev.Type, rootController.DeviceIdentificationNoSimulation.Id, devVersion, dev.ModuleId);
                }

                return true;
            }
            id = null;
            return false;
        }

        /// <summary>
        /// Finds the root controller of parentDevObj, then walks editor infos in order. For each
        /// one that lists a controller matching the root, it picks the first device whose
        /// Subcategory equals subCategory by ordinal comparison. The first hit wins; an editor info
        /// with a matching controller but no matching device is skipped and the search goes on.
        /// </summary>
        public bool GetTargetDevice(IDeviceObject parentDevObj, string subCategory, out ITargetDevice targetDevice)
        {
            IDeviceObject5 rootController = APEnvironment.PSHelper.GetRootController(parentDevObj.MetaObject.ObjectGuid, parentDevObj.MetaObject.ProjectHandle) as IDeviceObject5;

            foreach (IDeviceEditorInfo editorInfo in ConfigData.GetDeviceEditorInfo())
            {
                // Editor infos with a null or empty controller list can never match here.
                if ((null != editorInfo.Controllers) && (editorInfo.Controllers.Count > 0))
                {
                    foreach (string controller in editorInfo.Controllers)
                    {
                        if (APEnvironment.DeviceTypeHelper.IsSameDevice(rootController, controller))
                        {
                            //target device shall be determined by subcategory of editor
                            ITargetDevice matchedDevice = editorInfo.Devices.FirstOrDefault(
                                dev => string.Equals(subCategory, dev.Subcategory) 
                                );

                            if (null != matchedDevice)
                            {
                                targetDevice = matchedDevice;
                                return true;
                            }
                        }
                    }
                }
            }
            targetDevice = null;
            return false;
        }

        public bool GetMatchInfo(IDeviceObject deviceObject, out IDeviceMatchInfo matchInfo)
        {
            return ConfigData.GetMatchInfo(deviceObject, out matchInfo);
        }

        public bool IsMatchedDevice(IDeviceObject deviceObject)
        {
            return ConfigData.IsMatchedDevice(deviceObject);
        }

        public bool IsMatchedDevice(IDeviceObject deviceObject, string subcategory)
        {
            return ConfigData.IsMatchedDevice(deviceObject, subcategory);
        }

        public bool IsMatchedDevice(IDeviceObject deviceObject, int connectorId)
        {
            return ConfigData.IsMatchedDevice(deviceObject, connectorId);
        }

        #endregion

        #region Private Methods
        private string GetDeviceVersion(IDeviceObject builtInIoObject, VersionParamLocation versionParam)
        {
            string versionValue;

            if ((null == builtInIoObject) || (null == versionParam) || (-1 == versionParam.ParameterId))
            {
                return string.Empty;
            }

            IDataElementHelper dataElementHelper = APEnvironment.DataElementHelper;
            // A null ConnectorId, meaning conn_id was absent, is passed through as null.
            if (dataElementHelper.GetValue(builtInIoObject, versionParam.ConnectorId, versionParam.ParameterId, null, out versionValue))
            {
                object obj;
                TypeClass typeClass;
                // The text value is parsed with the IEC converter, and the parsed object must fit
                // an unsigned 32-bit number, or Convert.ToUInt32 throws.
                IecConverter.GetInteger(versionValue, out obj, out typeClass);
                var number = Convert.ToUInt32(obj);
                return string.Format("{0}.{1}.{2}.{3}", 
                    ((number & 0xFF000000) >> 24), 
                    ((number & 0x00FF0000) >> 16), 
                    ((number & 0x0000FF00) >> 8), 
                    ((number & 0x000000FF)));
            }

            return string.Empty;
        }

        public bool GetValidationTargets(IDeviceObject devObj, object context, out IList<IValidationTarget> validationTargets)
        {
            validationTargets = null;
            APEnvironment.PSHelper.GetRootController(devObj.MetaObject.ObjectGuid, devObj.MetaObject.ProjectHandle);
            ITargetDevice targetDevice = null;
            IDeviceEditorInfo deviceEditorInfo = null;

            // Finding the editor info and target device is left to the loaded data's
            // IEditorConfigData2 lookup; when it finds none, the result is false with null
            // targets.
            if ((ConfigData as IEditorConfigData2).FindDeviceEditorInfo(devObj, out deviceEditorInfo, out targetDevice))
            {
                return GetValidationTargets(targetDevice, context, out validationTargets);
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Reads the "validation" entry as a list and hands each element, parsed as a dictionary,
        /// to ValidationTargetCreator with the caller's context. It returns false and leaves
        /// validationTargets null when CustomizedData is null, the key is missing or the list is
        /// empty.
        /// </summary>
        protected bool GetValidationTargets(ITargetDevice targetDevice, object context, out IList<IValidationTarget> validationTargets)
        {
            validationTargets = null;
            var customizedData = (Dictionary<string, object>)targetDevice.CustomizedData;
            if (customizedData == null)
                return false;
            if (customizedData.ContainsKey(VALIDATION_OBJ))
            {
                // The stored value's ToString must give JSON text, since it is parsed again as a
                // list here; each element is then handled the same way.
                var validationObjs = JsonConvert.DeserializeObject<List<object>>(customizedData[VALIDATION_OBJ].ToString());
                if (validationObjs != null && validationObjs.Count > 0)
                {
                    validationTargets = new List<IValidationTarget>();
                    foreach (var validationObj in validationObjs)
                    {
                        var validationData = JsonConvert.DeserializeObject<Dictionary<string, object>>(validationObj.ToString());
                        validationTargets.Add(APEnvironment.ValidationTargetCreator.Create(validationData, context));
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the validation targets of the first editor info whose target device matches
        /// devId and that has validation data. A match with no validation entry does not stop the
        /// search.
        /// </summary>
        public bool GetValidationTargets(IDeviceIdentification devId, object context, out IList<IValidationTarget> validationTargets)
        {
            validationTargets = null;

            foreach (IDeviceEditorInfo devEditorInfo in ((IEditorConfigData)ConfigData as IEditorConfigData2).GetDeviceEditorInfo())
            {
                ITargetDevice targetDevice;
                if (devEditorInfo.FindTargetDevice(devId, out targetDevice))
                {
                    if (GetValidationTargets(targetDevice, context, out validationTargets))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Virtual Method

        /// <summary>
        /// Virtual so a subclass can supply its own converter; the default is fetched once per
        /// instance from SystemInstances and then cached.
        /// </summary>
        protected virtual IConverterFromIEC IecConverter
        {
            get
            {
                _IecConverter = _IecConverter ?? SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                return _IecConverter;
            }
        }
        private IConverterFromIEC _IecConverter;
        #endregion

        #region Nested Classes

        /// <summary>
        /// Reads the "obj_ver" object of CustomizedData for the connector id and parameter id of
        /// the version parameter. -1 marks a value that is absent.
        /// </summary>
        private class VersionParamLocation
        {
            #region Constants
            private const string OBJ_VER = "obj_ver";
            private const string CONN_ID = "conn_id";
            private const string PARAM_ID = "param_id";
            #endregion Constants

            #region Instance Variables
            private readonly int _connId = -1;
            private readonly long _paramId = -1;
            #endregion Instance Variables

            #region Constructors
            public VersionParamLocation(Dictionary<string, object> customedData)
            {
                if (null == customedData || !customedData.Any())
                {
                    // With no data both ids stay -1, which GetDeviceVersion treats as no version
                    // location.
                    return;
                }

                if (customedData.ContainsKey(OBJ_VER))
                {
                    // The nested object is turned back into JSON with ToString and parsed as a
                    // dictionary; each key is optional.
                    var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(customedData[OBJ_VER].ToString());
                    if (data.ContainsKey(CONN_ID))
                        _connId = Convert.ToInt32(data[CONN_ID]);
                    if (data.ContainsKey(PARAM_ID))
                        _paramId = Convert.ToInt64(data[PARAM_ID]);

                }
            }
            #endregion Constructors

            #region Properties
            /// <summary>
            /// Maps the -1 default to null so the data element lookup gets no connector.
            /// </summary>
            public int? ConnectorId
            {
                get
                {
                    if (-1 != _connId)
                    {
                        return _connId;
                    }

                    return null;
                }
            }

            public long ParameterId
            {
                get
                {
                    return _paramId;
                }
            }
            #endregion Properties
        }

        /// <summary>
        /// Pulls the "online_help" list out of the "help" object of CustomizedData.
        /// </summary>
        private class OnlineHelpUrlsParser
        {
            const string HELP_OBJ = "help";
            const string ONLINE_HELP_KEY = "online_help";

            public OnlineHelpUrlsParser(Dictionary<string, object> customizedData)
            {
                if ((null == customizedData || !customizedData.Any()))
                    return;

                if (customizedData.ContainsKey(HELP_OBJ))
                {
                    var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(customizedData[HELP_OBJ].ToString());
                    if (data.ContainsKey(ONLINE_HELP_KEY))
                        this.OnlineHelpUrls = JsonConvert.DeserializeObject<List<string>>(data[ONLINE_HELP_KEY].ToString());
                }
            }
            /// <summary>
            /// Remains null when the data is empty or either key is missing.
            /// </summary>
            public IEnumerable<string> OnlineHelpUrls { get; private set; }
        }
        #endregion Nested Classes
    }
}
