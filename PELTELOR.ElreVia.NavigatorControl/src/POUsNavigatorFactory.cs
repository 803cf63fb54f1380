// Written for this build: the view factory of 181's navigator of the POUs view (the class was not shipped in the
// part's folder; its guid is the view's, as that of the devices navigator).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>Makes the navigator of the primary project's POUs view (the objects at the top of the project that are no devices).</summary>
	[TypeGuid("{21AF5390-2942-461a-BF89-951AAF6999F1}")]
	public class POUsNavigatorFactory : IViewFactory
	{
		public IView Create()
		{
			return new NavigatorControl(TypeGuidAttribute.FromType(GetType()).Guid);
		}
	}
}
