using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.LanguageModelUtilities;
namespace PELTELOR.ElreVia.SafetyIndependence
{
	/// <summary>
	/// CrossReferenceViewFilterProvider which hides nodes that belong to a safety application
	/// </summary>
	[TypeGuid("{F28075C2-243B-4117-A468-95741611B7A2}")]
	public class SafetyCrossReferenceViewFilterProvider : ICrossReferenceViewFilterProvider
	{
		#region ICrossReferenceViewFilterProvider Members

		/// <summary>
		/// Implementation of <see cref="ICrossReferenceViewFilterProvider.IsNodeToRemove(ICrossReferenceNode)"/>
		/// </summary>
		public bool IsNodeToRemove(ICrossReferenceNode node)
		{
			// A null node is never removed. Otherwise the node is hidden when its object or any
			// ancestor is a safety code object.
			return (node == null) ? false : BaseIntegrationHelper.IsObjectInSafetyApp(node.ProjectHandle, node.ObjectGuid);
		}

		#endregion
	}
}
