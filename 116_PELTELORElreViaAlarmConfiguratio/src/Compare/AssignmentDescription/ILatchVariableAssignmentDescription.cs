/*
 * Alarm assignment description that also says which latch variable it refers to.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	internal interface ILatchVariableAssignmentDescription : IAlarmAssignmentDescription
	{
		int WhichLatchVariable { get; }
	}
}
