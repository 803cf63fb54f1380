using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager
{
	/// <summary>
	/// Message concerning an empty parameter (see backing engine implementation for details).
	/// </summary>
    [ReleasedInterface]
    public interface ISettingMessage: Core.Messages.IMessage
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
