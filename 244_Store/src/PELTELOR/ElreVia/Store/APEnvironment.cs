using System;
using PELTELOR.ELREVIA.WebBrowserIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Store
{
	/// <summary>
	/// Static access to the host services the store uses. Nothing is resolved until the first
	/// member is used, which builds the shared bag once.
	/// </summary>
	internal static class APEnvironment
	{
		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static IWebBrowserIntegration WebBrowserIntegration { get { return s_bag.Value.WebBrowserIntegrationProvider.Value; } }
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static IRTSTicketStorageService CreateRTSTicketStorageService() { return s_bag.Value.RTSTicketStorageServiceProvider.Create(); }
		public static ISingleLicenseStoreTicket CreateStoreTicket() { return s_bag.Value.StoreTicketProvider.Create(); }
		/// <summary>
		/// The library manager is a plug-in of its own; it is injected as optional, so this gives
		/// null when it is not loaded.
		/// </summary>
		public static IManagedLibraryManager CreateManagedLibraryMgr() { return s_bag.Value.ManagedLibraryMgrProvider.Create(); }

		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IWebBrowserIntegration> WebBrowserIntegrationProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IRTSTicketStorageService> RTSTicketStorageServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ISingleLicenseStoreTicket> StoreTicketProvider { get; private set; }
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
	}
}
