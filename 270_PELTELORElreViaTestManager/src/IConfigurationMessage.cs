using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager
{
	/// <summary>
	/// Message that can occur during execution of configurators (a configurator is responsible to provide a UI with saving values to
	/// some place, and to load values from the same place - e.g. a grid with table entries in an ini file).
	/// Those messages are usually checked when the parsing of test configuration is done.
	/// </summary>
    [ReleasedInterface]
    public interface IConfigurationMessage : Core.Messages.IMessage
	{
		/// <summary>
		/// Name of the empty parameter (the name is the identifier for that parameter used in the ini file).
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Actual value of the parameter that was accessed.
		/// </summary>
		string Value { get; }
	}
}
