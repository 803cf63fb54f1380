using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration
{ 
	/// <summary>
	/// One log entry; Revision is a raw number here.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Information about one log entry
	/// </summary>
	public interface ISvnLogInfo
	{
		/// <summary>
		/// The origin of the log message (the destinated repository object) as file url
		/// </summary>
		Uri LogOrigin { get; }
		/// <summary>
		/// The author of the revision
		/// </summary>
		string Author { get; }
		/// <summary>
		/// The log message of the revision
		/// </summary>
		string LogMessage { get; }
		/// <summary>
		/// The revision number
		/// </summary>
		long Revision { get; }
		/// <summary>
		/// The time the revision was created
		/// </summary>
		DateTime Time { get; }
		/// <summary>
		/// The changed paths
		/// </summary>
		ISvnChangeItem[] ChangedPaths { get; }
		/// <summary>
		/// Additional information that has been stored with the revision
		/// </summary>
		ISvnPropertyList RevisionProperties { get; }
	}
}
