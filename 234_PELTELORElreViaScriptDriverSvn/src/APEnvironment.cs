/*
 * Gives static access to the shared object manager, engine, Subversion integration, script engine
 * and script-driver projects services. The first read of any property builds one DependencyBag,
 * whose constructor asks the component model to fill its attributed provider properties. Each
 * property then returns its provider's Value. The Subversion integration is the only optional
 * injection, which is why its property carries the OrNull suffix.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.SubversionIntegration;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
	/// <summary>
	/// API entry point in order to get references to the most important
	/// objects participating in Svn
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; built from a factory alone uses thread-safe execution-and-publication
		/// mode, so concurrent first reads still create and inject only one bag.
		/// </summary>
		static private Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		static public IObjectManager8 ObjectMgr {
			get {  return s_bag.Value.ObjectMgrProvider.Value; }
		}

		static public IEngine Engine {
			get { return s_bag.Value.EngineProvider.Value;  }
		}

		/// <summary>
		/// Backed by the one injection marked Optional, so unlike the other properties its presence
		/// is not guaranteed by the component model.
		/// </summary>
		public static ISvnIntegration8 SvnIntegrationOrNull {
			get { return s_bag.Value.SvnIntegrationProvider.Value; }
		}

		static public IScriptEngine2 ScriptEngine {
			get { return s_bag.Value.ScriptEngineProvider.Value;  }
		}

		static public IScriptDriverProjects ScriptDriverProjects {
			get { return s_bag.Value.ScriptDriverProjectsProvider.Value;  }
		}
	}

    /// <summary>
    /// Pulls in all required dependencies
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so every provider property is set before the
            // Lazy hands the bag to any caller.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies( this, this.GetType() );
        }

        // IDependencyInjectable
        public void InjectionComplete() { }

        [InjectSingleInstance( Shared = true )]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance( Shared = true )]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance( Shared = true, Optional = true )]
        public ISharedSingleInstanceProvider<ISvnIntegration8> SvnIntegrationProvider { get; private set; }

        [InjectSingleInstance( Shared = true )]
        public ISharedSingleInstanceProvider<IScriptEngine2> ScriptEngineProvider { get; private set; }

        /// <summary>
        /// Bound to the specific implementation registered under this fixed identifier rather than
        /// any single instance of the interface; Optional = false makes it required.
        /// </summary>
        [InjectSpecificInstance( "{95F453E2-5021-47f5-9D35-2DABA2439B66}", Optional = false, Shared = true )]
        public ISharedSingleInstanceProvider<IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }
    }
}
