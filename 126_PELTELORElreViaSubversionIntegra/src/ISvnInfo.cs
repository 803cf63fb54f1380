using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.SubversionIntegration
{	
	/// <summary>
	/// Mixes repository and working copy data; members of the local info region apply only when
	/// hasLocalInfo is true.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Folder or file information for SVN
	/// </summary>
	public interface ISvnInfo
	{
		/// <summary>
		/// The object id that is destinated
		/// </summary>
		ISvnObjectId ObjectId { get; }
		/// <summary>
		/// Additional object data that cannot be derived from the object ID
		/// </summary>
		ISvnObjectInfo ObjectInfo { get; }

		#region General info
		/// <summary>
		/// Item URL in repository
		/// </summary>
		Uri Url { get; }
		/// <summary>
		/// Revision that appears in this structure
		/// </summary>
		ISvnRevision Revision { get; }
		/// <summary>
		/// The type of the item
		/// </summary>
		SvnNodeKind NodeKind { get; }
		/// <summary>
		/// Root URL of repository
		/// </summary>
		Uri RepositoryRoot { get; }
		/// <summary>
		/// Repository UUID
		/// </summary>
		Guid RepositoryId { get; }
		#endregion
		#region Remote info
		/// <summary>
		/// Revision of last change on item
		/// </summary>
		ISvnRevision LastChangeRevision { get; }
		/// <summary>
		/// Time of last change on item
		/// </summary>
		DateTime LastChangeTime { get; }
		/// <summary>
		/// Author of last change on object
		/// </summary>
		string LastChangeAuthor { get; }
		/// <summary>
		/// Item lock information.
		/// </summary>
		ISvnLockInfo LockInfo { get; }
		#endregion
		#region Local info
		/// <summary>
		/// Indicates presence of local working copy info. Retrieved results (Rev, ReposRoot, Url, etc) reflect repository state. If not present there is no working copy.
		/// </summary>
		bool hasLocalInfo { get; }
		/// <summary>
		/// Item is schduled to be added, deleted, or replaced upon the next commit.
		/// </summary>
		SvnSchedule Schedule { get; }
		/// <summary>
		/// Source URL of a scheduled add-with-history.
		/// </summary>
		Uri CopyFromUri { get; }
		/// <summary>
		/// Source revision of a scheduled add-with-history.
		/// </summary>
		ISvnRevision CopyFromRevision { get; }
		/// <summary>
		/// Data in the pristine version was last changed.
		/// </summary>
		DateTime ContentTime { get; }
		/// <summary>
		/// MD5 checksum of pristine text if it was checked out, NULL otherwise.
		/// </summary>
		string Checksum { get; }
		/// <summary>
		/// Raw conflict information
		/// </summary>
		ICollection<ISvnConflictData2> Conflicts { get; }
		/// <summary>
		/// Depth of this working copy.
		/// </summary>
		SvnDepth Depth { get; }
		/// <summary>
		/// Changelist the item belongs to.
		/// </summary>
		string ChangeList { get; }
		/// <summary>
		/// Size of the file on disk, 0 if the item was deleted.
		/// </summary>
		long WorkingCopySize { get; }
		/// <summary>
		/// Size of the file in the repository, if the file is a symblolic link the size of the target,
		/// -1 if no information is available.
		/// </summary>
		long RepositorySize { get; }
		/// <summary>
		/// Conflict information for a tree conflict, may be NULL
		/// </summary>
		ISvnConflictData2 TreeConflict { get; }
		/// <summary>
		/// <c>true</c> if this object has any conflict, <c>false</c> otherwise
		/// </summary>
		bool Conflicted { get; }
		#endregion
	}

	/// <summary>
	/// Adds the full path and item type to the base info.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Extended version of <see cref="ISvnInfo"/> with additional properties
	/// </summary>
	public interface ISvnInfo2 : ISvnInfo
	{
		/// <summary>
		/// The full path in the source URL
		/// </summary>
		string FullPath { get; }
		/// <summary>
		/// Type of the associated object
		/// </summary>
		SvnItemType ItemType { get; }
	}
	
	/// <summary>
	/// Builds on ISvnInfo3 and also exposes the item type through IHasItemType; the moved paths are
	/// repository-relative.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Advanced informaation about an object id
	/// </summary>
	public interface ISvnInfo4
		: ISvnInfo3
		, IHasItemType
	{
		/// <summary>
		/// Working copy root of the item path
		/// </summary>
		string WorkingCopyRoot { get; }
		/// <summary>
		/// Original repository-relative path if the item was moved in WC
		/// </summary>
		string MovedFrom { get; }
		/// <summary>
		/// Repository-relative moved-to path if the item was moved in WC
		/// </summary>
		string MovedTo { get; }
	}
}
