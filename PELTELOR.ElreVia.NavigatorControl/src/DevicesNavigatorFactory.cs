// Written for this build: the view factory of 181's navigator of the devices view (the class was not shipped in the
// part's folder; the parts find that navigator among the frame's views by this guid, which is the view's).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>Makes the navigator of the primary project's devices view.</summary>
	[TypeGuid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}")]
	public class DevicesNavigatorFactory : IViewFactory
	{
		public IView Create()
		{
			return new NavigatorControl(TypeGuidAttribute.FromType(GetType()).Guid);
		}
	}
}
