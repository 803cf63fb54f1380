/*
 * Decides whether a single difference between a left and a right compare node may be accepted in
 * the given viewer.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
	using PELTELOR.ElreVia.ProjectCompare;

	internal interface IAcceptSingleChecker
	{
		bool CanAcceptSingle(IDiffGenericViewer viewer, IDiffGenericNode nodeLeft, IDiffGenericNode nodeRight);
	}
}
