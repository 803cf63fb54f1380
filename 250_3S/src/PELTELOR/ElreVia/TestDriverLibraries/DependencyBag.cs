namespace PELTELOR.ElreVia.TestDriverLibraries
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.ComponentModel;

	internal static class APEnvironment
	{
		#region Properties
		public static IEngine9 Engine
		{
			// The bag is built on first access, and its constructor injects the services, so the
			// engine is never resolved before this property is read.
			get { return s_bag.Value.EngineProvider.Value; }
		}
		#endregion

		#region Fields
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		#endregion
	}

	/// <summary>
	/// This bag contains the services which this AP is using. The AP manager will
	/// ensure that these services are available when the AP is loaded.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so a bag returned by the lazy holder already
			// has EngineProvider set.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Notification when all properties marked for injection have been injected.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Engine service, accessed via <see cref="APEnvironment"/>
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
		#endregion
	}
}
