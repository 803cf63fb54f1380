// Written for this build: part of 116's own code that was not shipped: what a compare node's value is assigned to (an alarm, a notification action, a state, ...).
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
    internal interface IAssignmentDescription
    {
    }
}
