/*
 * Gives static access to two shared services, the target settings provider and the compiler
 * version manager. The first read of either property builds one DependencyBag through the Lazy
 * field. The bag's constructor has the component model fill its attributed provider properties.
 * Every later read returns the current Value of the matching shared provider.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeARM64
{
    static class APEnvironment
    {
        #region Dependency Injection

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get
            {
                return s_bag.Value.TargetSettingsProviderProvider.Value;
            }
        }

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get
			{
				return s_bag.Value.CompilerVersionMgrProvider.Value;
			}
		}

		/// <summary>
		/// Lazy defers injection until a service is first asked for, and builds the bag only once
		/// for all callers.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion Dependency Injection

    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		#region IDependencyInjectable Members

		public void InjectionComplete()
        { }

        #endregion
    }
}
