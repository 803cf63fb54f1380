using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Store
{
	/// <summary>
	/// Creates the store view; StoreCommand and the option page open the view by this factory's
	/// type guid.
	/// </summary>
	[TypeGuid("{AAECD93A-58FE-42E2-A645-87334610EA34}")]
	public class StoreViewFactory : IViewFactory
	{
		public IView Create()
		{
			return new StoreView();
		}
	}
}
