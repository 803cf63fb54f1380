/*
 * Collects the shared values and service access for the CoE parameter editor. `Constants` holds
 * static read-only XML element and attribute names, message and observer keys, index ranges and
 * identity values. `APEnvironment` is a static facade: every property forces one lazily built
 * `DependencyBag` and returns the service its provider resolves, while the helper properties are
 * looked up through the utility allocator on each read. `DependencyBag` has its provider
 * properties filled by the component model's attribute-driven injection when it is constructed.
 * `ODItemKey` pairs an object-dictionary index and subindex with value equality, so it can key
 * hash-based collections.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;

namespace PelreLin.FenlaRex.CoEParameterEditor
{
    /// <summary>
    /// All members are static readonly rather than const, so referencing assemblies read the values
    /// at run time instead of baking them in at compile time.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The protected constructor stops direct instantiation; only a derived class can create an
        /// instance.
        /// </summary>
        protected Constants() { }

        // 進度總數
        public static readonly int PROGRESS_TOTAL_ITEMS = 100;

        // PDO Index Range
        public static readonly int PDO_MIN_INDEX = 0x1401;
        /// <summary>
        /// The upper bound of the PDO index range, 0x1FFF (8191); the lower bound above is 0x1401
        /// (5121).
        /// </summary>
        public static readonly int PDO_MAX_INDEX = 0x1FFF;

        // CONNECTOR ID
        public static readonly int CONNECTOR_ID = 1;

        //檔名Key
        public static readonly String FILEKEY_COMMON_XML = "Common.File.XML.NativeDescription";
        /// <summary>
        /// The two file keys differ only in the Dict part of their text, so a typo selects the
        /// other entry rather than failing to compile.
        /// </summary>
        public static readonly String FILEKEY_COMMON_XML_DICT = "Common.File.XML.NativeDictDescription";

        // ESI File Extension 資料夾Key
        public static readonly string ESI_EXTENSION_FOLDER_KEY = "Delta ESI Files";

        // COE Config Message
        public static readonly String SHOW_COE_CONFIG = "ShowCoEConfigPage";

        // Add Parameter Observer Key
        public static readonly String ADDED_PARAMS = "AddedParameters";
        public static readonly String SELECTED_PARAMS_CHANGED = "SelectedParamsChanged";

        /// <summary>
        /// The sync keys come in two scopes, selected parameters and all parameters; listeners must
        /// match the exact string.
        /// </summary>
        public static readonly String SYNC_SELECTED_PARAMS = "SyncSelectedParameters";

        public static readonly String SYNC_ALL_PARAMS = "SyncAllParameters";

        // Add Parameter Operation
        public static readonly String ADD_SDO_OPERATION_TYPE = "AddSDO";

        //SDO
        public static readonly string SDO_STRUCT_TYPE = "localTypes:Struct_SDOParameters";
        /// <summary>
        /// The section name for SDO parameters; it is paired with the struct type name declared
        /// just above.
        /// </summary>
        public static readonly String PARAMETER_SECTION_NAME = "SDOs";

        /// <summary>
        /// A single dash used as the text for a value that is not valid.
        /// </summary>
        public static readonly string INVALID_VALUE = "-";

        // XML Element Root
        public static readonly String XML_ELEMENT_ROOT = "ObjectDictionary";

        // XML Element SubRoot
        public static readonly String XML_ELEMENT_ODITEM_OBJ = "ODItem_Object";

        // XML Element - Attribute
        public static readonly String XML_ELEMENT_INDEX = "Index";
        /// <summary>
        /// `Index` and `SubIndex` are the element names that together identify one
        /// object-dictionary entry, matching the two parts of `ODItemKey`.
        /// </summary>
        public static readonly String XML_ELEMENT_SUBINDEX = "SubIndex";
        public static readonly String XML_ELEMENT_DATA = "Data";

        public static readonly String XML_ATTRIBUTE_CATEGORY = "CategoryId";
        public static readonly String XML_ATTRIBUTE_VENDOR_ID = "VendorId";
        public static readonly String XML_ATTRIBUTE_PRODUCT_CODE = "ProductCode";
        public static readonly String XML_ATTRIBUTE_REVISION = "RevisionNo";
        public static readonly String XML_ATTRIBUTE_IS_LIST = "IsList";

        /// <summary>
        /// `ModuleIdent` is kept apart from the device identity attributes above (vendor, product
        /// code, revision).
        /// </summary>
        public static readonly String XML_ATTRIBUTE_MODULE_IDENT = "ModuleIdent";

        public static readonly String XML_ELEMENT_CATEGORY = "Category";
        public static readonly String XML_ELEMENT_CCS = "Ccs";
        public static readonly String XML_ELEMENT_TIMEOUT = "Timeout";
        public static readonly String XML_ELEMENT_INITCMD = "InitCmd";
        public static readonly String XML_ELEMENT_OPCODE = "OpCode";
        public static readonly String XML_ELEMENT_RO = "RO";
        public static readonly String XML_ELEMENT_COMMENT = "Comment";
        public static readonly String XML_ELEMENT_TRANSITION = "Transition";
        public static readonly String XML_ELEMENT_NAME = "Name";
        /// <summary>
        /// `XML_ELEMENT_DEFAULT_INDEX` and `XML_ATTRIBUTE_DEFAULT_INDEX` hold the same text,
        /// `DefaultIndex`, so either constant matches both the element form and the attribute form.
        /// </summary>
        public static readonly String XML_ELEMENT_DEFAULT_INDEX = "DefaultIndex";
        public static readonly String XML_ELEMENT_INCREMENT = "Increment";

        public static readonly String XML_ATTRIBUTE_DEVICE_GUID = "DeviceGuid";
        public static readonly String XML_ATTRIBUTE_SLOT_INDEX_INCREMENT = "SlotIndexIncrement";
        public static readonly String XML_ATTRIBUTE_SLOT_PDO_INCREMENT = "SlotPdoIncrement";
        public static readonly String XML_ATTRIBUTE_DEFAULT_INDEX = "DefaultIndex";

        /// <summary>
        /// These four unsigned 32-bit identity values are compared as numbers, not as text, unlike
        /// `ETC_SLOT_EMPTY_ID` below.
        /// </summary>
        public static readonly UInt32 ETC_MODULE_IDENTITY = 0x41000000;
        public static readonly UInt32 ETC_MODULE_PARENT_CONNECTOR = 0x00000043;
        public static readonly UInt32 ETC_MODULE_K_BUS = 0x00000044;
        public static readonly UInt32 ETC_DRIVE_BUS = 0x00000041;
        /// <summary>
        /// The empty-slot ID is a string containing a space, so comparisons must use this exact
        /// text rather than a parsed number.
        /// </summary>
        public static readonly String ETC_SLOT_EMPTY_ID = "0000 0000";

        // HOTFIX, ESI Language LCID
        public static readonly int ESI_DEFAULT_LANGUAGE_ID = 1033;

        public static readonly string XML_ELEMENT_SELECTED_CATEGORY = "Selected_CATEGORY";

        /// <summary>
        /// The path is under HKEY_LOCAL_MACHINE, so it applies machine-wide rather than per user;
        /// `REGISTRY_KEY` names the value inside that path.
        /// </summary>
        public static readonly string REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\SOFTWARE\Delta Industrial Automation\DIADesigner-AX\Show Hidden Parameters";
        public static readonly string REGISTRY_KEY = @"Enable";
    }

    /// <summary>
    /// Each property reads `s_bag.Value` first, so the first property read on any thread constructs
    /// the `DependencyBag` and runs injection.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Under the default mode of `Lazy&lt;T&gt;` created from a factory delegate, only one
        /// thread runs the factory even if several threads reach `Value` at once; all callers then
        /// share that single bag.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// `Initialize` has an empty body and does not touch `s_bag`, so calling it does not build
        /// the bag; construction waits for the first property read.
        /// </summary>
        public static void Initialize()
        {
        }

        public static ILanguageModelManager26 LanguageModelMgr
        {
            // This resolves in two steps: `s_bag.Value` builds or returns the bag, and the
            // provider's `Value` then returns the shared language model manager instance.
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.ElreViaEngineProvider.Value; }
        }
        public static IObjectManager20 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IDeviceRepository7 ElreViaDevRepo
        {
            // It is read through `ElreViaDevRepoProvider`, not through the bag's
            // `DeviceRepositoryProvider`.
            get { return s_bag.Value.ElreViaDevRepoProvider.Value; }
        }
        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static IDeviceManager10 DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }

        public static IOnlineHelpService2 OnlineHelpService
        {
            get
            {
                return s_bag.Value.OnlineHelpService.Value;
            }
        }

        public static IPrecompileCrossReferenceService2 PrecompileCrossReferenceService
        {
            get
            {
                return s_bag.Value.PrecompileCrossReferenceServiceProvider.Value;
            }
        }

        public static ILogWrapper LogWrapper
        {
            get
            {
                // `Create()` is called on every read and its result is not cached, so callers that
                // need one wrapper across several calls should keep the returned reference.
                return s_bag.Value.LogWrapperFactory.Value.Create();
            }
        }

        public static IMessageStorage MsgStorage
        {
            get
            {
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }
        public static IMessageCategory MsgCategory
        {
            get
            {
                return s_bag.Value.MessageCategoryProvider.Value;
            }
        }

        public static IMessageCategory DevicesMsgCategory
        {
            get
            {
                return s_bag.Value.DevicesMessageCategoryProvider.Value;
            }
        }

        public static IMessageCategory EtherCATMessageCategory
        {
            get
            {
                return s_bag.Value.EtherCATMessageCategoryProvider.Value;
            }
        }

        public static PelreLin.FenlaRex.Core.Interface.Message.IMessageFactory MessageFactory
        {
            get
            {
                return s_bag.Value.MessageFactoryProvider.Value;
            }
        }

        public static IOnlineManager14 OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        /// <summary>
        /// HOOT FIX, KEYED MESSAGE SERVICE
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IUtilityAllocator UtilityAllocator
        {
            // The four helper properties below (`DeviceTypeHelper`, `PSHelper`,
            // `DeviceObjectHelper`, `ValidationHelper`), plus `FileHelper` and
            // `EtherCATDeviceHelper`, all go through this allocator with `GetUtility<T>()` on
            // every read. None of them is held in the bag.
            get { return s_bag.Value.UtilityAllocator.Value; }
        }

        public static IDeviceTypeHelper DeviceTypeHelper
        {
            // The helper is requested anew from the allocator each time the property is read.
            get { return APEnvironment.UtilityAllocator.GetUtility<IDeviceTypeHelper>(); }
        }

        public static IProjectStructureHelper PSHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IProjectStructureHelper>(); }
        }

        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IDeviceObjectHelper>(); }
        }

        public static IValidationHelper ValidationHelper
        {
            get { return APEnvironment.UtilityAllocator.GetUtility<IValidationHelper>(); }
        }

        public static IEnumerable<IOEMCustomizationProvider> OEMCustomizationProviders
        {
            get
            {
                // It returns the enumerable from the optional multiple-instance provider; because
                // the injection is marked `Optional`, having no registered customization provider
                // does not stop the bag from being built.
                return s_bag.Value.OEMCustomizationProviders.Value;
            }
        }

        public static IDeviceController DeviceController
        {
            get
            {
                return s_bag.Value.DeviceControllerProvider.Value;
            }
        }

        public static IFileHelper FileHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IFileHelper>();
            }
        }

        public static IEtherCATDeviceHelper EtherCATDeviceHelper
        {
            get
            {
                return UtilityAllocator.GetUtility<IEtherCATDeviceHelper>();
            }
        }

        public static ICoEParametersModelFilterFactory CoEParametersModelFilterFactory
        {
            get
            {
                return s_bag.Value.CoEParameterModelFilterFactoryProvider.Value;
            }
        }

        public static PelreLin.FenlaRex.Core.Interface.IEventManager EventMgr
        {
            get
            {
                // Each read calls `Create()` on the factory returned by `EventMgrFactory`, rather
                // than returning a stored event manager.
                return EventMgrFactory.Create();
            }
        }

        public static PelreLin.FenlaRex.Core.Interface.IEventMgrFactory EventMgrFactory
        {
            // `EventMgr` above depends on this property, so both go through the same bag provider.
            get { return s_bag.Value.EventMgrFactoryProvider.Value; }
        }

        public static IConfigHandlerFactory ConfigHandlerFactory
        {
            get { return s_bag.Value.ConfigHandlerFactory.Value; }
        }
    }

    // Shared components here
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// All the provider properties are filled here, during construction, before `APEnvironment`
        /// hands the bag to any caller.
        /// </summary>
        public DependencyBag()
        {
            // Passing `this.GetType()` makes the component model scan the bag's own type for the
            // injection attributes on its properties and assign them through their private
            // setters.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable Members

        /// <summary>
        /// This is the injection completion callback from `IDependencyInjectable`; it is empty, so
        /// no extra setup runs after the providers are assigned.
        /// </summary>
        public void InjectionComplete()
        {

        }

        #endregion

        #region Shared Dependencies

        /// <summary>
        /// `Shared = true` on each single-instance injection requests a shared instance through its
        /// provider, instead of one owned by this bag.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager26> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// This resolves the same service type as ElreViaDevRepoProvider. Only
        /// ElreViaDevRepoProvider is read through APEnvironment.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> ElreViaEngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// This property and `DeviceRepositoryProvider` both have the type
        /// `ISharedSingleInstanceProvider&lt;IDeviceRepository7&gt;`.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> ElreViaDevRepoProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpService2> OnlineHelpService
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPrecompileCrossReferenceService2> PrecompileCrossReferenceServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> MessageCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> DevicesMessageCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> EtherCATMessageCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PelreLin.FenlaRex.Core.Interface.Message.IMessageFactory> MessageFactoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// HOTFIX
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

        /// <summary>
        /// This property alone uses multiple-instance injection with `Optional = true`; every other
        /// property here uses `InjectSingleInstance`.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IOEMCustomizationProvider> OEMCustomizationProviders { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICoEParametersModelFilterFactory> CoEParameterModelFilterFactoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PelreLin.FenlaRex.Core.Interface.IEventMgrFactory> EventMgrFactoryProvider
        {
            get;
            private set; 
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IConfigHandlerFactory> ConfigHandlerFactory { get; private set; }

        #endregion
    }

    /// <summary>
    /// ETC DataBase Index & SubIndex Key
    /// </summary>
    public class ODItemKey
    {
        /// <summary>
        /// `Index` and `SubIndex` have public setters but feed `GetHashCode`, so a key must not be
        /// changed while it is stored in a dictionary or hash set, or lookups will miss it.
        /// </summary>
        public UInt32 Index { get; set; }

        public UInt16 SubIndex { get; set; }

        /// <summary>
        /// The index is 32-bit and the subindex 16-bit; the key keeps both exactly as passed.
        /// </summary>
        public ODItemKey(UInt32 index, UInt16 subIndex)
        {
            Index = index;
            SubIndex = subIndex;
        }

        public override int GetHashCode()
        {
            // With the default unchecked arithmetic, this wraps on overflow instead of throwing.
            // For example, Index 0x1600 and SubIndex 1 give 31 × 5632 + 1 = 174593.
            return 31 * Index.GetHashCode() + SubIndex.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The `is` test returns false for null as well as for other types, so `Equals(null)`
            // returns false. An instance of a type derived from `ODItemKey` passes the test.
            if (!(obj is ODItemKey))
            {
                return false;
            }

            // Two keys are equal only when both the index and the subindex match. This agrees with
            // `GetHashCode`, which uses the same two fields.
            return this.Index == (obj as ODItemKey).Index
                    && this.SubIndex == (obj as ODItemKey).SubIndex;
        }
    }
}
