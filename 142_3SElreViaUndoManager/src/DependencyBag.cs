/*
 * Asks the component model singleton, on construction, to inject dependencies into this instance
 * according to its runtime type.
 */
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.UndoManager
{
	internal class DependencyBag : IDependencyInjectable
	{
		#region Konstruktion

		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}
		#endregion

		#region IDependencyInjectable Members

		/// <summary>
		/// Nothing further is needed once injection is finished.
		/// </summary>
		public void InjectionComplete()
		{
		}
		#endregion
	}
}
