/*
 * Holds the host services used by APEnvironment, filled in when the bag is constructed by
 * ComponentModel.Singleton. It works from the injection attributes on the properties. Most
 * properties use InjectSingleInstance with Shared set and are shared providers, and APEnvironment
 * reads their Value. The persistent GVL service and the online help service use
 * InjectSpecificInstance with a fixed GUID string and a plain single-instance provider, and
 * APEnvironment calls Create on those. The frame form proxy uses its own InjectFrameForm
 * attribute. All setters are private, so only the injection can set these values, and any property
 * it does not fill stays null.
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

namespace PelreLin.FenlaRex.RetainSetting
{
	/// <summary>
	/// Implements IDependencyInjectable so the component model can call InjectionComplete once the
	/// attributed properties are set.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so every provider is already set when
			// APEnvironment's Lazy returns the bag. GetType passes the runtime type rather than a
			// fixed type.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Left empty: the bag only stores the injected providers and needs no further setup after
		/// injection.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// ElreVia基礎引擎
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// ElreVia Engine
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> ElreViaEngineProvider { get; private set; }

		/// <summary>
		/// ElreVia物件管理員
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager20> ObjectMgrProvider { get; private set; }

		/// <summary>
		/// 工具容器
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUtilityAllocator> UtilityAllocator { get; private set; }

		/// <summary>
		/// 設備存取管理員
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDiaDeviceRepository2> DiaDeviceRepositoryProvider { get; private set; }

		/// <summary>
		/// 提供程式前後代碼記錄
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILogWrapperFactory> LogWrapperFactory { get; private set; }

		/// <summary>
		/// ElreVia暫存訊息管理員
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

		/// <summary>
		/// 暫存訊息類型管理員
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> MessageCategoryProvider { get; private set; }

		/// <summary>
		/// 用來宣告變數的輔助工具
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVarDeclareHelper> VarDeclareHelperProvider { get; private set; }

		/// <summary>
		/// 用來生成DDFWrapper的工廠
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDDFWrapperFactory> DDFWrapperFactoryProvider { get; private set; }

		/// <summary>
		/// 連線管理員
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager14> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// 目標連線設定管理員
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		/// <summary>
		/// 目標設定供應商
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		/// <summary>
		/// 語言資訊模型服務提供者
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProvider { get; private set; }

		/// <summary>
		/// 事件管理員工廠
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEventMgrFactory> EventMgrFactoryProvider { get; private set; }

		/// <summary>
		/// 線上掃描工具
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineScout> OnlineScoutProvider { get; private set; }

		/// <summary>
		/// 永久性GVL服務
		/// </summary>
		[InjectSpecificInstance("{2AD9A10D-931D-49D3-AF15-993186C788D9}")]
		public ISingleInstanceProvider<IPersistentGVLService> PersistentGVLServiceProvider { get; private set; }

		/// <summary>
		/// On-line Help Service
		/// </summary>
		[InjectSpecificInstance("{BF646E52-3C3A-4882-95B3-7197A8248ADE}")]
		public ISingleInstanceProvider<IOnlineHelpService2> OnlineHelpServiceProvider { get; private set; }

		/// <summary>
		/// 取得FrameForm，來開新視窗當Child
		/// FrameForm是ElreVia系統的主視窗
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
	}
}
