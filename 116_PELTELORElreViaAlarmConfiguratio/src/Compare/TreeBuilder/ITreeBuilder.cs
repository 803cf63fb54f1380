namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder
{
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
	using PELTELOR.ElreVia.ProjectCompare;

	/// <summary>
	/// Builds the compare tree beneath a root node from an assignment description, using the
	/// provider for content.
	/// </summary>
	internal interface ITreeBuilder
	{
		/// <summary>
		/// Provides all supported component nodes as child nodes to given root node.
		/// </summary>
        void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider);
	}
}
