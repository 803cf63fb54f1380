/*
 * Notification action description narrowed to one parameter by its index.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	internal interface IParameterAssignmentDescription : INotificationActionAssignmentDescription
	{
		int ParameterIndex { get; }
	}
}
