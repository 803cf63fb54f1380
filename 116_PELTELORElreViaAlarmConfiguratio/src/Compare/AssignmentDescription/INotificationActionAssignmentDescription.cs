/*
 * Compare description of a notification action identified by its index.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	using System;

	internal interface INotificationActionAssignmentDescription : IAssignmentDescription
	{
		int Index { get; }
	}
}
