/*
 * Gives the test driver lazy, shared access to engine, object, online, device and security
 * services without going through the object manager. The first read of any SharedAPEnvironment
 * member builds a single DependencyBag, whose constructor has the component model fill its
 * provider properties from their injection attributes. After that, the property getters return the
 * shared instance each provider holds, and the two Create methods return whatever the matching
 * specific-instance provider creates on each call.
 */
using System;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Objects;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.TestDriverShared.DeviceObject
{
	/// <summary>
	/// Accessor to various subsystems.
	/// </summary>
	/// <remarks>
	/// This class should be preferred env. when accessing via ObjectManager.Instance(Session?) and will grow with time.
	/// To allow separation of dependecies and to avoid going through Singleton it seems better to add this class.
	/// </remarks>
	static class SharedAPEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; in its default thread-safe mode runs this factory at most once, even when
		/// several threads touch the environment at the same time. If the factory throws, that
		/// exception is cached and rethrown on later reads.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

		public static IEngine9 Engine
		{
			// Every read goes through the provider's Value, so resolving the service is left to
			// the provider rather than cached here.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IOnlineManager10 OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		public static IDeviceRepository DeviceRepository
		{
			get { return s_bag.Value.DeviceRepositoryProvider.Value; }
		}


		public static ISecurityManager2 SecurityMgr
		{
			get { return s_bag.Value.SecurityMgrProvider.Value; }
		}

		public static ITestDataAccess CreateTestDataAccess()
		{
			return s_bag.Value.TestDataAccessProvider.Create();
		}

		public static IDeviceAddressHandler TryCreateDeviceAddressHandler()
		{
			// DependencyBag declares this provider Optional with Shared=false, unlike the shared
			// single-instance providers used by the properties above.
			return s_bag.Value.DeviceAddressHandlerProvider.Create();
		}
	}

	/// <summary>
	/// Holds one provider per dependency. The attribute on each property selects single-instance,
	/// specific-instance or multiple-instance injection.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IOnlineManager10> OnlineMgrProvider { get; private set; }

		[InjectSpecificInstance("{1FD4471B-ADB6-4d84-8785-9D787115F666}")]
		public ISingleInstanceProvider<ITestDataAccess> TestDataAccessProvider { get; private set; }

		[InjectSpecificInstance("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}")]
		public ISingleInstanceProvider<ISelectObjectControl> SelectObjectControlProvider { get; private set; }
		
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
		
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IDeviceCatalogue> DeviceCataloguesProvider { get; private set; }


		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider { get; private set; }

		[InjectSpecificInstance("{E4609750-8D7E-4eff-A0C5-98572176C1AF}", Shared=false, Optional=true)]
		public ISingleInstanceProvider<IDeviceAddressHandler> DeviceAddressHandlerProvider { get; private set; }

		public DependencyBag()
		{
			// Injection runs inside the constructor, so the providers are filled before Lazy
			// returns the bag to any caller.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}
	}
}
