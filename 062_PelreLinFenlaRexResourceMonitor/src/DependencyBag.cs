/*
 * Holds the host-service providers that APEnvironment reads. The constructor asks the component
 * model singleton to fill this instance's properties, which are selected by their injection
 * attributes. Every property has a private setter, so only injection assigns it. All of them are
 * requested as shared single instances by type, except the PLC shell command wrapper. That one is
 * requested as a specific instance by an identifier string. Nothing here checks that a property
 * was actually filled, so a provider that fails to resolve is only noticed when APEnvironment
 * reads it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// インスタンスの依存関係のコンテナ
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor. The Lazy field in APEnvironment is therefore
            // what delays it until a service is first requested. GetType() passes the runtime
            // type, so the attributed properties on this class are the ones examined.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable. There is no follow-up work after the properties are
        /// filled.
        /// </summary>
        public void InjectionComplete()
        {}

        /// <summary>
        /// ユーティリティアロケータです。
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }
        
        /// <summary>
        /// エンジンのインスタンス
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

        /// <summary>
        /// Read by APEnvironment.ObjectMgrUtilities.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }
        
        /// <summary>
        /// 言語モデルサービスプロバイダー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProvider { get; private set; }

        /// <summary>
        /// 言語モデルマネージャー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// オブジェクトマネージャー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// ターゲット設定マネージャー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        /// <summary>
        /// ターゲット設定プロバイダー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// デバイスリポジトリ
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        ///  オンラインマネージャー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager13> OnlineManagerProvider { get; private set; }

        /// <summary>
        ///  PLCシェルコマンドラッパー
        /// </summary>
        [InjectSpecificInstance("{FEC2E986-97AB-4644-8C4B-84D6D12D7CF6}", Shared = true)]
        public ISharedSingleInstanceProvider<IPlcShellCmdExecutorWrapper2> PlcShellCmdExecutorWrapperProvider { get; private set; }

        /// <summary>
        /// オプションストレージ
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// ログラッパーファクトリー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

        /// <summary>
        /// デバイスマネージャー
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }
    }
}
