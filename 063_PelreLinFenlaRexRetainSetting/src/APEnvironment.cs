/*
 * Static access point that hands the retain-setting code its host services. Every member reads
 * through one lazily built DependencyBag, so the bag and its dependency injection are created on
 * the first read of any member, not when the class loads. Most properties return the shared
 * instance held by a bag provider's Value. PSHelper, ValidationHelper, AxDeviceConfigHelper and
 * DeviceEditorHelper instead ask UtilityAllocator for a utility on every read. LogWrapper,
 * EventMgr, OnlineHelpService and CreatePersistentGVLService call a Create method on every call,
 * so callers that need one object should keep the result.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.RetainSetting
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy with a factory uses the thread-safe default mode, so concurrent first reads build a
        /// single bag. If the DependencyBag constructor throws, Lazy caches that exception and
        /// every later member read rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Has no body, so calling it does not build the bag; that still happens on the first
        /// property read.
        /// </summary>
        public static void Initialize()
        {

        }

        #region - ElreVia

        /// <summary>
        /// ElreVia基礎引擎
        /// </summary>
        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 LanguageModelMgr
        {
            // Each ElreVia member reads the provider's Value on every access; the bag itself is
            // only built once.
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// ElreVia Engine
        /// </summary>
        public static PELTELOR.ElreVia.Core.IEngine Engine
        {
            get { return s_bag.Value.ElreViaEngineProvider.Value; }
        }

        /// <summary>
        /// ElreVia物件管理員
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IObjectManager20 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        } 
        #endregion

        /// <summary>
        /// 工具容器
        /// </summary>
        public static IUtilityAllocator UtilityAllocator
        {
            // The other helper properties below go through this one, so reading any of them also
            // builds the bag if needed.
            get { return s_bag.Value.UtilityAllocator.Value; }
        }

        /// <summary>
        /// 專案管理員
        /// </summary>
        public static IProjectStructureHelper PSHelper
        {
            // Not cached here: GetUtility is called again on every read.
            get { return UtilityAllocator.GetUtility<IProjectStructureHelper>(); }
        }

        /// <summary>
        /// 驗證管理員
        /// </summary>
        public static IValidationHelper ValidationHelper
        {
            get { return UtilityAllocator.GetUtility<IValidationHelper>(); }
        }

        /// <summary>
        /// 設備存取管理員
        /// </summary>
        public static IDiaDeviceRepository2 DiaDeviceRepo
        {
            get { return s_bag.Value.DiaDeviceRepositoryProvider.Value; }
        }

        /// <summary>
        /// 提供程式前後代碼記錄
        /// </summary>
        public static ILogWrapper LogWrapper
        {
            // Calls Create on the shared log wrapper factory on every read rather than reusing one
            // wrapper.
            get { return s_bag.Value.LogWrapperFactory.Value.Create(); }
        }

        /// <summary>
        /// ElreVia暫存訊息管理員
        /// </summary>
        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MsgStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// 暫存訊息類型管理員
        /// </summary>
        public static PELTELOR.ElreVia.Core.Messages.IMessageCategory MsgCategory
        {
            get { return s_bag.Value.MessageCategoryProvider.Value; }
        }

        /// <summary>
        /// 用來生成DDFWrapper的工廠類別
        /// </summary>
        public static IDDFWrapperFactory DDFWrapperFactory
        {
            get { return s_bag.Value.DDFWrapperFactoryProvider.Value; }
        }


        /// <summary>
        /// 用來宣告變數的輔助工具
        /// </summary>
        public static IVarDeclareHelper VarDeclareHelper
        {
            get { return s_bag.Value.VarDeclareHelperProvider.Value; }
        }

        /// <summary>
        /// 設備組態物件管理員
        /// </summary>
        public static IAxDeviceConfigHelper AxDeviceConfigHelper
        {
            get { return UtilityAllocator.GetUtility<IAxDeviceConfigHelper>(); }
        }


        /// <summary>
        /// 連線管理員
        /// </summary>
        public static PELTELOR.ElreVia.Core.Online.IOnlineManager14 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// 目標連線設定管理員
        /// </summary>
        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        /// <summary>
        /// 目標設定供應商
        /// </summary>
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            // The provider of the target settings provider; the doubled name is the bag property's
            // own name.
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        /// <summary>
        /// 語言資訊模型服務提供者
        /// </summary>
        public static PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProvider.Value; }
        }

        /// <summary>
        /// 事件管理員工廠
        /// </summary>
        public static IEventMgrFactory EventMgrFactory
        {
            get { return s_bag.Value.EventMgrFactoryProvider.Value; }
        }

        /// <summary>
        /// 事件管理員
        /// </summary>
        public static IEventManager EventMgr
        {
            // Goes through the EventMgrFactory property, so every read calls Create on the shared
            // factory.
            get { return EventMgrFactory.Create(); }
        }

        /// <summary>
        /// 線上掃描工具
        /// </summary>
        public static IOnlineScout OnlineScout
        {
            get { return s_bag.Value.OnlineScoutProvider.Value; }
        }

        /// <summary>
        /// 永久性GVL服務
        /// </summary>
        /// <returns></returns>
        public static IPersistentGVLService CreatePersistentGVLService()
        {
            // A method rather than a property because it calls Create on the provider.
            // ClearAddressWorker stores the result in a field so each worker asks for it once.
            return s_bag.Value.PersistentGVLServiceProvider.Create();
        }

        /// <summary>
        /// device editor輔助工具
        /// </summary>
        public static IEditorHelper DeviceEditorHelper
        {
            get { return UtilityAllocator.GetUtility<IEditorHelper>(); }
        }

        /// <summary>
        /// On-line Help Service	
        /// </summary>
        public static IOnlineHelpService2 OnlineHelpService
        {
            // Calls Create on the provider on every read, like CreatePersistentGVLService.
            get { return s_bag.Value.OnlineHelpServiceProvider.Create(); }
        }

        /// <summary>
        /// 取得FrameForm，來開新視窗當Child
        /// FrameForm是ElreVia系統的主視窗
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            // FrameFormProxy is injected directly rather than wrapped in a provider, so this
            // returns whatever FrameForm the proxy holds at the time of the read.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }


    }
}
