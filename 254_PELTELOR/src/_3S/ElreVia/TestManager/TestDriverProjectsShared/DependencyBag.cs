/*
 * Holds the option storage provider for the shared test-driver helpers. Constructing it asks the
 * component model singleton to fill the attributed property, and SharedAPEnvironment builds it
 * lazily.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TestManager.TestDriverProjectsShared
{
	internal class DependencyBag: IDependencyInjectable
	{
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

#region IDependencyInjectable Members
		public void InjectionComplete()
		{
		}
#endregion

		[PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
	}
}
