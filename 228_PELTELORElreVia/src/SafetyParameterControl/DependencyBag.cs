/*
 * Collects injected services: the constructor hands itself to the component model, which fills the
 * attributed EngineProvider property, and the private setter leaves injection as the only way it
 * is set.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.SafetyParameterControl
{
	class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
	{
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region IDependencyInjectable Members

		public void InjectionComplete()
		{
			// nothing to do here        
		}

		[InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		#endregion
	}
}
