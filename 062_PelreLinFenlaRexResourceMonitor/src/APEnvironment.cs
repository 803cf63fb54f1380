/*
 * Exposes host services as static properties so that code in this namespace can reach them without
 * receiving them through constructors. All of the providers come from one DependencyBag. That bag
 * is built lazily on the first property read, so dependency injection runs at that moment and not
 * when the type loads. Most properties return the current Value of a shared single-instance
 * provider held in the bag. EditorHelper, PSHelper and DeviceObjectHelper instead ask the utility
 * allocator for a utility, and LogWrapper calls a factory. No property stores its own result, so
 * each read goes back to the bag.
 */
using System;

using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PELTELOR.ElreVia.Core.Options;
using PelreLin.FenlaRex.Core.Interface.Services;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// APからの定義のラッパー。
    /// 宣言時に依存関係が解決可能でない等の制限を迂回できる。
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory is thread-safe, so concurrent first reads create the
        /// bag once. If the DependencyBag constructor throws, that exception is cached and rethrown
        /// on every later property read.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IUtilityAllocator UtilityAllocator
        {
            get
            {
                // The provider's Value is read on every access rather than kept in a field here.
                return s_bag.Value.UtilityAllocator.Value;
            }
        }
    
        public static IEditorHelper EditorHelper
        {
            get
            {
                // GetUtility is called on each read. A caller that needs the helper several times
                // can keep the returned reference instead of reading the property again.
                return APEnvironment.UtilityAllocator.GetUtility<IEditorHelper>();
            }
        }

        #region ProjectStructure
        public static IProjectStructureHelper PSHelper
        {
            get
            {
                return APEnvironment.UtilityAllocator.GetUtility<IProjectStructureHelper>();
            }
        }
        #endregion

        /// <summary>
        /// ISharedSingleInstanceProviderで取得したインタフェースのインスタンスを
        /// 使用する場合に使用しなければならないプロパティ
        /// </summary>
        public static IEngine Engine
        {
            get
            {
                // The engine is read through the shared provider rather than kept here, as the
                // summary above requires for instances obtained from
                // ISharedSingleInstanceProvider.
                return s_bag.Value.ElreViaEngineProvider.Value;
            }
        }


        /// <summary>
        /// オブジェクトマネージャユーティリティです。
        /// </summary>
        public static IObjectManagerUtilities ObjectMgrUtilities
        {
            get
            {
                return s_bag.Value.ObjectMgrUtilitiesProvider.Value;
            }
        }

        /// <summary>
        /// 言語モデルサービスプロバイダーです。
        /// </summary>
        public static ILMServiceProvider LMServiceProvider
        {
            get
            {
                return s_bag.Value.LMServiceProvider.Value;
            }
        }

        /// <summary>
        /// 言語モデル管理です。
        /// </summary>
        public static ILanguageModelManager30 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        /// <summary>
        /// ELREVIA のオブジェクトマネジャー
        /// </summary>
        public static IObjectManager20 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// ターゲット設定マネージャー
        /// </summary>
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get
            {
                return s_bag.Value.TargetSettingsMgrProvider.Value;
            }
        }

        /// <summary>
        /// Providerに割り当てられたターゲット設定プロバイダー
        /// </summary>
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

        /// <summary>
        /// デバイスリポジトリ
        /// </summary>
        public static IDeviceRepository DeviceRepository
        {
            get
            {
                return s_bag.Value.DeviceRepositoryProvider.Value;
            }
        }

        /// <summary>
        ///  オンラインマネージャー
        /// </summary>
        public static IOnlineManager13 OnlineManager
        {
            get
            {
                return s_bag.Value.OnlineManagerProvider.Value;
            }
        }

        /// <summary>
        ///  PLCシェルコマンドラッパー
        /// </summary>
        public static IPlcShellCmdExecutorWrapper2 PlcShellCmdExecutorWrapper
        {
            get
            {
                return s_bag.Value.PlcShellCmdExecutorWrapperProvider.Value;
            }
        }

        /// <summary>
        /// デバイスオブジェクト ヘルパー
        /// </summary>
        public static IDeviceObjectHelper DeviceObjectHelper
        {
            get
            {
                // This goes through the UtilityAllocator property, so the first read of this
                // helper also triggers creation of the bag.
                return UtilityAllocator.GetUtility<IDeviceObjectHelper>();
            }
        }

        /// <summary>
        /// オプションストレージ
        /// </summary>
        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        /// <summary>
        /// ログラッパー
        /// </summary>
        public static ILogWrapper LogWrapper
        {
            get
            {
                // Create is called on every read of this property, not once, so two reads may
                // return different wrappers.
                return s_bag.Value.LogWrapperFactory.Value.Create();
            }
        }

        /// <summary>
        /// デバイスマネージャー
        /// </summary>
        public static IDeviceManager10 DeviceMgr
        {
            get
            {
                return s_bag.Value.DeviceMgrProvider.Value;
            }
        }
    }
}
