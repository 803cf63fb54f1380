using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Options;

namespace _3S.ElreVia.TestManager.TestDriverProjectsShared
{
	/// <summary>
	/// Filled by the component model in the constructor, so OptionStorageProvider is set once
	/// construction returns and InjectionComplete has nothing left to do.
	/// </summary>
	internal class DependencyBag: IDependencyInjectable
	{
		public DependencyBag()
		{
			_3S.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

#region IDependencyInjectable Members
		public void InjectionComplete()
		{
		}
#endregion

		[_3S.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public _3S.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<_3S.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
	}
}
