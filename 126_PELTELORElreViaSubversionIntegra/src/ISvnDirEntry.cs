using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Listing entry of a repository item; Node, Info and ObjectId present the same entry in the
	/// plugin's own object terms.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Information about a repository item
	/// </summary>
	public interface ISvnDirEntry
	{
		/// <summary>
		/// The author of the last change
		/// </summary>
		string Author { get; }
		/// <summary>
		/// The file size
		/// </summary>
		long FileSize { get; } // File size
		/// <summary>
		/// <c>true</c> if the item has any SVN properties, not necessarily user properties
		/// </summary>
		bool HasProperties { get; }
		/// <summary>
		/// The node kind of the entry
		/// </summary>
		SvnNodeKind NodeKind { get; }
		/// <summary>
		/// The revision
		/// </summary>
		ISvnRevision Revision { get; }
		/// <summary>
		/// Time of the last change
		/// </summary>
		DateTime Time { get; }
		/// <summary>
		/// The file path relative to the target
		/// </summary>
		string BasePath { get; }
		/// <summary>
		/// The url of the target
		/// </summary>
		Uri BaseUrl { get; }
		/// <summary>
		/// If a change is pending
		/// </summary>
		ISvnLockInfo Lock { get; }
		/// <summary>
		/// The file name
		/// </summary>
		string Name { get; }
		/// <summary>
		/// The path relative to the logical project, including the file name
		/// </summary>
		string Path { get; }
		/// <summary>
		/// The repository root url
		/// </summary>
		Uri RepositoryRoot { get; }
		/// <summary>
		/// The repository url
		/// </summary>
		Uri Url { get; }
		/// <summary>
		/// Presents the entry as remote node
		/// </summary>
		ISvnRemotePSNode Node { get; }
		/// <summary>
		/// Information about the object
		/// </summary>
		ISvnObjectInfo Info { get; }
		/// <summary>
		/// The objecy id
		/// </summary>
		ISvnObjectId ObjectId { get; }
	}
}
