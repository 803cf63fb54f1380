/*
 * Shared support code for the AX module editors: JSON view-configuration records, fixed constants,
 * lazily injected platform services, generated string resources, and helpers for reading and
 * writing SDO parameters on a connector. APEnvironment resolves every service through one lazily
 * built DependencyBag, so the component model must be able to inject that bag before any property
 * is read. SDOUtility finds an SDO by comparing each host parameter's Index and Subindex
 * sub-elements with the requested pair. When several parameters match, it uses the highest
 * parameter id. GetSDOValue and SetSDOValue both go through FindSDOValueElement.
 */
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Utilities;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using ComponentModel = PELTELOR.ElreVia.Core.ComponentModel;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules
{
    /// <summary>
    /// Root of a view-configuration JSON document; FromJson maps its "view_config" array onto
    /// ConfigList. If the key is missing, ConfigList stays null rather than becoming an empty list.
    /// </summary>
    internal class ViewConfigData
    {
        [JsonProperty("view_config")]
        public List<ViewConfig> ConfigList { get; set; }

        public static ViewConfigData FromJson(string json) => JsonConvert.DeserializeObject<ViewConfigData>(json);
    }

    /// <summary>
    /// One view entry: the view's guid kept as a plain string, plus the devices listed under it.
    /// </summary>
    internal class ViewConfig
    {
        [JsonProperty("view_guid")]
        public string ViewGuid { get; set; }

        [JsonProperty("devices")]
        public List<DeviceConfig> Devices { get; set; }
    }

    /// <summary>
    /// One device entry. If the numeric keys "type" or "conn_id" are missing, those properties keep
    /// 0.
    /// </summary>
    public class DeviceConfig
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("conn_id")]
        public int ConnectorId { get; set; }

        /// <summary>
        /// Required.Default lets "version" be absent or null in the JSON, in which case Version
        /// stays null.
        /// </summary>
        [JsonProperty("version", Required = Required.Default, PropertyName = "version")]
        public string Version { get; set; }
    }

    /// <summary>
    /// Fixed values shared by the editors. The two QAB index/subindex pairs are the ones
    /// IsFunctionHandledInPUAxisPage matches against.
    /// </summary>
    public static class Constants
    {
        public static readonly int CONNECTOR_ID = 1;
        public static readonly string NONE_FUNC_STR = string.Empty;
        public static readonly string GPI_FUNC_NAME = "None";
        public static readonly int FUNCTION_NONE_INDEX = 0;
        public static readonly int PIN_SELECTION_NONE_INDEX = 0;
        public static readonly ushort QAB0_INDEX = 0x2000;
        public static readonly byte QAB0_SUBINDEX = 6;
        public static readonly ushort QAB1_INDEX = 0x2800;
        public static readonly byte QAB1_SUBINDEX = 6;
        public static readonly int POLARITY_DEFAULT = 0;
        public static readonly int FILTER_DEFAULT = 0;
        public static readonly string HW_IO_PAGE_IDENTIFIER = "HardwareIOGeneralEditor";
        public static readonly string COE_PARAM_PAGE_IDENTIFIER = "sCoE Parameters";
        public static readonly string MESSENGER_PIN_SELECTION_MODIFIED = "PinModified";
        public static readonly string ADD_SDO_OPERATION_TYPE = "AddSDO";
        public static readonly string SDO_STRUCT_TYPE = "localTypes:Struct_SDOParameters";
        public static readonly string PARAMETER_NAME_NUMBER_OF_SDO = "Number of SDO";
        public static readonly string PARAMETER_DINT_TYPE = "std:DINT";
        public static readonly string PARAMETER_UINT_TYPE = "std:UINT";
        public static readonly string PARAMETER_SECTION_NAME = "SDOs";
    }

    /// <summary>
    /// Static access point to platform services. Every property reads through s_bag, so the first
    /// read of any of them builds and injects the DependencyBag.
    /// </summary>
    public static class APEnvironment
    {
        public static void Initialize()
        {
        }

        public static IObjectManager20 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            get
            {
                return s_bag.Value.UtilityAllocator.Value;
            }
        }

        /// <summary>
        /// Resolved through the utility allocator on every read; nothing is cached here.
        /// </summary>
        public static IProjectStructureHelper PSHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IProjectStructureHelper>();
            }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IDeviceObjectHelper>();
            }
        }

        public static IODManagerFactory ODManagerFactory
        {
            get
            {
                return s_bag.Value.ODManagerFactoryProvider.Value;
            }
        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers.IConfigHandlerFactory ConfigHandlerFactory
        {
            get
            {
                return s_bag.Value.ConfigHandlerFactory.Value;
            }
        }

        public static IValidationHelper ValidationHelper
        {
            get
            {
                // Reaches the same utility allocator as the UtilityAllocator property, just
                // without going through that property.
                return s_bag.Value.UtilityAllocator.Value.GetUtility<IValidationHelper>();
            }
        }

        public static IEditorHelper DeviceEditorHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IEditorHelper>();
            }
        }

        /// <summary>
        /// Lazy's default thread-safe mode means the bag is built and injected once, even when
        /// several threads read a property at the same moment. If construction throws, that
        /// exception is cached and rethrown on every later read.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });
    }

    /// <summary>
    /// Holds the injected service providers. The properties are filled inside the constructor, so
    /// they are set by the time Lazy hands the bag out.
    /// </summary>
    internal class DependencyBag : ComponentModel.IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<PelreLin.FenlaRex.CoEParameterEditor.Itf.IODManagerFactory> ODManagerFactoryProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers.IConfigHandlerFactory> ConfigHandlerFactory { get; private set; }
    }

    /// <summary>
    /// The attributes register this type under its interface name and type id. When
    /// OnAllSystemInstancesAvailable is called, it initializes the CoeParameterWatcher singleton.
    /// </summary>
    [SystemInterfaceAttribute("PelreLin.FenlaRex.DeviceEditor.AXModules.SystemInstances")]
    [TypeGuidAttribute("{8066D958-38B4-4BE2-960E-3E6741481AA8}")]
    public class AXModulesSystemInstances : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            CoeParameterWatcher.Instance.Initialize();
        }
    }

    /// <summary>
    /// Strongly typed access to the module's string resources. Each property looks up its own key
    /// using resourceCulture.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created on first access and reused after that.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.FenlaRex.DeviceEditor.AXModules.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// While Culture is null, GetString uses the current UI culture. Setting it changes every
        /// later lookup made through these properties.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AXIS_NAME {
            get {
                return ResourceManager.GetString("AXIS_NAME", resourceCulture);
            }
        }
        
        public static string CHANNEL_NAME {
            get {
                return ResourceManager.GetString("CHANNEL_NAME", resourceCulture);
            }
        }
        
        public static string FILTER_SETTING {
            get {
                return ResourceManager.GetString("FILTER_SETTING", resourceCulture);
            }
        }
        
        public static string HWIO_CONFIG_PAGE_NAME {
            get {
                return ResourceManager.GetString("HWIO_CONFIG_PAGE_NAME", resourceCulture);
            }
        }
        
        public static string IO_CONFIG_TITLE {
            get {
                return ResourceManager.GetString("IO_CONFIG_TITLE", resourceCulture);
            }
        }
        
        public static string MISSING_CUSTOM_NODE_PINS {
            get {
                return ResourceManager.GetString("MISSING_CUSTOM_NODE_PINS", resourceCulture);
            }
        }
        
        public static string NORMAL_CLOSE {
            get {
                return ResourceManager.GetString("NORMAL_CLOSE", resourceCulture);
            }
        }
        
        public static string NORMAL_OPEN {
            get {
                return ResourceManager.GetString("NORMAL_OPEN", resourceCulture);
            }
        }
        
        public static string PIN_SELECTION_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("PIN_SELECTION_DIALOG_TITLE", resourceCulture);
            }
        }
        
        public static string POLARITY_SETTING {
            get {
                return ResourceManager.GetString("POLARITY_SETTING", resourceCulture);
            }
        }
        
        public static string STATUS_LABEL {
            get {
                return ResourceManager.GetString("STATUS_LABEL", resourceCulture);
            }
        }
        
        public static string VALIDATOR_WARNING_MSG_SDO_MULTIPLE {
            get {
                return ResourceManager.GetString("VALIDATOR_WARNING_MSG_SDO_MULTIPLE", resourceCulture);
            }
        }
        
        public static string VALIDATOR_WARNING_MSG_SDO_NOT_SET {
            get {
                return ResourceManager.GetString("VALIDATOR_WARNING_MSG_SDO_NOT_SET", resourceCulture);
            }
        }
    }

    public class SDOIdentifier
    {
        public string SdoName { get; set; }
        public ushort Index { get; set; }
        public byte SubIndex { get; set; }
    }

    public static class Utility
    {
        /// <summary>
        /// Parses the part before the first ':' of an address. Example: "16#2000:16#6" gives 8192.
        /// A null or empty source gives -1.
        /// </summary>
        public static int ParseIndex(string source)
        {
            if (!string.IsNullOrEmpty(source))
            {
                string[] splitedAddress = source.Split(new char[] { ':' });
                return ParseAddress(splitedAddress[0]);
            }
            return -1;
        }

        /// <summary>
        /// Parses the part after the first ':', so "16#2000:16#6" gives 6 and any further ':' parts
        /// are ignored. A non-empty source without ':' throws IndexOutOfRangeException instead of
        /// returning -1.
        /// </summary>
        public static int ParseSubIndex(string source)
        {
            if (!string.IsNullOrEmpty(source))
            {
                string[] splitedAddress = source.Split(new char[] { ':' });
                return ParseAddress(splitedAddress[1]);
            }
            return -1;
        }

        /// <summary>
        /// Reads "base#digits": the base is parsed as decimal and the digits are read in that base.
        /// Examples: "16#1A" gives 26 and "2#101" gives 5. Convert.ToInt32 accepts only bases 2, 8,
        /// 10 and 16, and its ArgumentException for any other base becomes -1. A source without '#'
        /// or with invalid digits still throws.
        /// </summary>
        private static int ParseAddress(string source)
        {
            string[] splitedSource = source.Split(new char[] { '#' });
            int fromBase = Convert.ToInt32(splitedSource[0], CultureInfo.InvariantCulture);
            try
            {
                return Convert.ToInt32(splitedSource[1], fromBase);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns true only when the pin's function description matches one of the two QAB
        /// index/subindex pairs. A null pin or a missing function description gives false, but
        /// pin.Description itself is read without a check.
        /// </summary>
        public static bool IsFunctionHandledInPUAxisPage(IPin pin)
        {
            if (pin == null)
            {
                return false;
            }

            IPinFunctionDescription funcDesc = pin.Description.FunctionDescription;
            if (funcDesc == null)
            {
                return false;
            }

            return (funcDesc.Index == Constants.QAB0_INDEX && funcDesc.SubIndex == Constants.QAB0_SUBINDEX)
                || (funcDesc.Index == Constants.QAB1_INDEX && funcDesc.SubIndex == Constants.QAB1_SUBINDEX);
        }

        /// <summary>
        /// Matching is exact: only all-upper or all-lower forms are recognised. Mixed case such as
        /// "Rw", an unknown name, or null all give ackNone.
        /// </summary>
        public static AccessRight ParseODAccessRight(string name)
        {
            if (name == "RW" || name == "rw")
            {
                return AccessRight.ackRW;
            }
            else if (name == "RO" || name == "ro")
            {
                return AccessRight.ackRead;
            }
            else if (name == "WO" || name == "wo")
            {
                return AccessRight.ackWrite;
            }
            return AccessRight.ackNone;
        }

        /// <summary>
        /// Returns the first connector whose id equals connectorId. It returns null when devObj is
        /// null or no connector matches.
        /// </summary>
        public static IConnector GetConnector(IDeviceObject devObj, int connectorId)
        {
            if (devObj == null)
            {
                return null;
            }

            foreach (IConnector connector in devObj.Connectors)
            {
                if (connector.ConnectorId.Equals(connectorId))
                {
                    return connector;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects IParameter21 entries whose Id lies in the half-open range from 0x61001000 up
        /// to, but not including, 0x61101000. Entries of other types are skipped, and the result
        /// keeps the order of HostParameterSet. A null connector throws ArgumentNullException.
        /// </summary>
        public static IList<IParameter21> BuildUpSDOParamList(IConnector connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }

            List<IParameter21> sdoList = new List<IParameter21>();
            foreach (object por in connector.HostParameterSet)
            {
                IParameter21 param = por as IParameter21;
                if (param == null)
                {
                    continue;
                }
                if ((param.Id >= 0x61001000L) && (param.Id < 0x61101000L))
                {
                    sdoList.Add(param);
                }
            }
            return sdoList;
        }
    }

    public static class SDOUtility
    {
        /// <summary>
        /// Returns "" when no matching SDO value element exists, including when connector is null.
        /// It returns "0" when the stored value is empty. Otherwise it converts the IEC literal to
        /// an integer and returns it as text, so "16#A" becomes "10".
        /// </summary>
        public static string GetSDOValue(IConnector connector, ushort index, byte subIndex)
        {
            string valueStr = string.Empty;
            IDataElement valueElement = FindSDOValueElement(connector, index, subIndex);
            if (valueElement != null)
            {
                IConverterFromIEC convertro = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                if (string.IsNullOrEmpty(valueElement.Value))
                {
                    valueStr = "0";
                }
                else
                {
                    object obj;
                    TypeClass typeClass;
                    convertro.GetInteger(valueElement.Value, out obj, out typeClass);
                    valueStr = obj.ToString();
                }
            }
            return valueStr;
        }

        /// <summary>
        /// Writes value exactly as given, with no conversion. If no matching SDO is found it does
        /// nothing, so the caller gets no sign that nothing was written.
        /// </summary>
        public static void SetSDOValue(IConnector connector, ushort index, byte subIndex, string value)
        {
            IDataElement valueElement = FindSDOValueElement(connector, index, subIndex);
            if (valueElement != null)
            {
                valueElement.Value = value;
            }
        }

        /// <summary>
        /// Returns the ids of all host parameters whose Index and Subindex sub-elements equal the
        /// requested pair, each id once, in order of first appearance. A null connector or a null
        /// parameter set gives an empty list.
        /// </summary>
        public static IList<long> GetParameterIds(IConnector connector, ushort index, byte subIndex)
        {
            var ids = new List<long>();
            if (connector == null || connector.HostParameterSet == null)
            {
                return ids;
            }

            foreach (object por in connector.HostParameterSet)
            {
                IParameter param = por as IParameter;
                if (param == null)
                {
                    continue;
                }

                var indexElement = param.SubElements["Index"];
                var subIndexElement = param.SubElements["Subindex"];
                if (IsTargetSDOParam(indexElement, subIndexElement, index, subIndex) && !ids.Contains(param.Id))
                {
                    ids.Add(param.Id);
                }
            }
            return ids;
        }

        /// <summary>
        /// When several parameters match, the highest id wins. Example: if ids 0x61001000 and
        /// 0x61001003 both match, the Value of 0x61001003 is returned. It returns null when nothing
        /// matches.
        /// </summary>
        public static IDataElement FindSDOValueElement(IConnector connector, ushort index, byte subIndex)
        {
            if (connector == null)
            {
                return null;
            }

            var ids = from item in GetParameterIds(connector, index, subIndex) orderby item descending select item;
            if(!ids.Any())
            {
                return null;
            }
            // The null-conditional guards against GetParameter returning no parameter for the
            // chosen id.
            return connector.HostParameterSet.GetParameter(ids.First())?.SubElements["Value"];
        }

        /// <summary>
        /// Checks one known parameter id against the index/subindex pair. A null connector gives
        /// false.
        /// </summary>
        public static bool SdoDefined(IConnector connector, long id, ushort index, byte subIndex)
        {
            if (connector == null)
            {
                return false;
            }

            var indexElement = connector.HostParameterSet.GetParameter(id).SubElements["Index"];
            var subIndexElement = connector.HostParameterSet.GetParameter(id).SubElements["Subindex"];
            return IsTargetSDOParam(indexElement, subIndexElement, index, subIndex);
        }

        /// <summary>
        /// Converts each element's IEC value to an integer, turns it into decimal text, and parses
        /// that back as ushort and byte for comparison. Example: Index "16#2000" with Subindex "6"
        /// matches index 0x2000, subindex 6. A missing element or an ArgumentNullException during
        /// conversion gives false. A value above the target range, such as 70000 for the index or
        /// 300 for the subindex, throws OverflowException instead.
        /// </summary>
        private static bool IsTargetSDOParam(IDataElement indexElement, IDataElement subIndexElement, ushort index, byte subIndex)
        {
            if (indexElement == null || subIndexElement == null)
            {
                return false;
            }

            IConverterFromIEC convertro = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            string indexStr;
            string subIndexStr;
            try
            {
                object obj;
                TypeClass typeClass;

                convertro.GetInteger(indexElement.Value, out obj, out typeClass);
                indexStr = obj.ToString();

                convertro.GetInteger(subIndexElement.Value, out obj, out typeClass);
                subIndexStr = obj.ToString();
            }
            catch (ArgumentNullException)
            {
                return false;
            }

            return ushort.Parse(indexStr, CultureInfo.InvariantCulture).Equals(index)
                && byte.Parse(subIndexStr, CultureInfo.InvariantCulture).Equals(subIndex);
        }
    }
}
