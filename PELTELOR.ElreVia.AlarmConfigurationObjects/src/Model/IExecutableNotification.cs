// Written for this build: part of 101's own code that was not shipped.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>What a notification action does (sends a message, writes a variable, starts a program, calls a function block).</summary>
    public interface IExecutableNotification : IConfigurable
    {
    }
}
