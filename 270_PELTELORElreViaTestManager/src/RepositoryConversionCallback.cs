using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager
{
	/// <summary>
	/// Severity of a message reported by a repository conversion run.
	/// </summary>
	public enum ConversionMessageSeverity
	{
		/// <summary>An informational message</summary>
		[ReleasedEnumMember]
		Information,
		/// <summary>A warning</summary>
		[ReleasedEnumMember]
		Warning,
		/// <summary>An error message</summary>
    	[ReleasedEnumMember]
		Error,
		/// <summary>A message on the progress, e.g. an imported object</summary>
		[ReleasedEnumMember]
		Message
	}
	
	/// <summary>
	/// Delegate for feedback from conversion run.
	/// </summary>
	[ReleasedDelegate]
    public delegate void RepositoryConversionCallback(ConversionMessageSeverity severity, string stMessage);
}
