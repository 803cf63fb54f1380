#pragma warning disable 1591
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using Path = System.IO.Path;

#region Enums for SVN Driver ...
namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Denotes the item's local schedule status. That is, what action will the item be performing upon next commit.
	/// </summary>
	public enum SvnSchedule
	{
		/// <summary>
		/// The object is neither going to be scheduled for add nor delete or replacement on commit
		/// </summary>
		[ReleasedEnumMember()]
		Normal = 0,

		/// <summary>
		/// The object is going to be scheduled for <c>[SVN] Add</c> on commit
		/// </summary>
		[ReleasedEnumMember()]
		Add,

		/// <summary>
		/// The object is either going to be scheduled for <c>[SVN] Move</c> or <c>[SVN] Delete</c> on commit
		/// </summary>
		[ReleasedEnumMember()]
		Delete,

		/// <summary>
		/// The object is going to be scheduled for <c>[SVN] Switch</c> on commit
		/// </summary>
		[ReleasedEnumMember()]
		Replace,
	}

	/// <summary>
	/// The values start at 1 and there is no zero member, so
	/// default(SvnSelectionVerificationAction) is 0 and matches no name. The values are explicit
	/// and released, so renumbering them would change what scripts receive.
	/// </summary>
	public enum SvnSelectionVerificationAction
	{
		[ReleasedEnumMember()]
		Commit = 1,
		[ReleasedEnumMember()]
		Revert = 2,
		[ReleasedEnumMember()]
		IncludeExternals = 3,
		[ReleasedEnumMember()]
		Update = 4,
		[ReleasedEnumMember()]
		Resolve = 5,
		[ReleasedEnumMember()]
		Lock = 6,
		[ReleasedEnumMember()]
		Unlock = 7,
		[ReleasedEnumMember()]
		AddToChangeList = 8,
		[ReleasedEnumMember()]
		RemoveFromChangeList = 9,
		[ReleasedEnumMember()]
		MarkAsResolved = 10,
		[ReleasedEnumMember()]
		Add = 11,
		[ReleasedEnumMember()]
		Remove = 12,
		// Added for this build: the actions the script driver (234) checks selections for.
		Finish = 13, CommitObjects = 14, OverwriteObjects = 15, LockObjects = 16, UnlockObjects = 17,
		ObjectsInIgnoreOnCommit = 18, ObjectsNotInIgnoreOnCommit = 19, ResolveConflict = 20, Resolved = 21,
	}


	/// <summary>
	/// Denotes the item's local item status. That is, the actual versioning status of this item (and perhaps its children)
	/// </summary>
	public enum SvnStatus
	{
		/// <summary>
		/// The object does not have a version number yet
		/// </summary>
		[ReleasedEnumMember()]
		Zero,

		/// <summary>
		/// Versioning not relevant
		/// </summary>
		[ReleasedEnumMember()]
		None,

		/// <summary>
		/// The object is not under revision control
		/// </summary>
		[ReleasedEnumMember()]
		NotVersioned,

		/// <summary>
		/// Up to date
		/// </summary>
		[ReleasedEnumMember()]
		Normal,

		/// <summary>
		/// Item is marked as <c>[SVN] Add</c>
		/// </summary>
		[ReleasedEnumMember()]
		Added,

		/// <summary>
		/// Item is missing (e.g. you moved or deleted it without using <c>[SVN] Move</c> or <c>[SVN] Delete</c>
		/// </summary>
		[ReleasedEnumMember()]
		Missing,

		/// <summary>
		/// Item is marked as <c>[SVN] Delete</c>
		/// </summary>
		[ReleasedEnumMember()]
		Deleted,

		/// <summary>
		/// Item is marked as <c>[SVN] Switch</c>
		/// </summary>
		[ReleasedEnumMember()]
		Replaced,

		/// <summary>
		/// Item has been modified
		/// </summary>
		[ReleasedEnumMember()]
		Modified,

		/// <summary>
		/// Item has been merged
		/// </summary>
		[ReleasedEnumMember()]
		Merged,

		/// <summary>
		/// Item is marked as <c>[SVN] Conflict</c>
		/// </summary>
		[ReleasedEnumMember()]
		Conflicted,

		/// <summary>
		/// Unknown status, e.g. the object is a directory having its svn_ignore property set. Or someone created a file that cannot be versioned in the critical moment. Or the URL is not available.
		/// </summary>
		[ReleasedEnumMember()]
		Ignored,

		/// <summary>
		/// Unknown status, e.g. the object is a file (not a directory!) having its svn_ignore property set
		/// </summary>
		[ReleasedEnumMember()]
		Obstructed,

		/// <summary>
		/// Unknown status, e.g. a file that has been added from outside antd the svn:externals property has been applied
		/// </summary>
		[ReleasedEnumMember()]
		External,

		/// <summary>
		/// Unknown status. This may happen when packing errors or inconsistencies occur due to file locks being applied that are not tolerated by Subversion.
		/// </summary>
		[ReleasedEnumMember()]
		Incomplete,
	}
	
	/// <summary>
	/// Denotes a repository notification indicating an action to be performed with a script object
	/// </summary>
	[Flags]
	public enum SvnStatusChangeType
	{
		/// <summary>
		/// None is 0, so HasFlag(None) is true for every value. Test for it with == instead.
		/// </summary>
		[ReleasedEnumMember()]
		None = 0,
		/// <summary>
		/// Members with the 0x10000000 bit are whole-project notifications. Their low part is an
		/// ordinal shared with the per-object members, running from 1 to 21. Test the kind with
		/// (value &amp; IsWholeProjectOperation) != 0, and compare the rest by equality, not
		/// bitwise. For example, Import 0x10000003 contains Checkout 0x10000001 bitwise, and Locked
		/// 17 contains Update 16.
		/// </summary>
		[ReleasedEnumMember()]
		IsWholeProjectOperation = 0x10000000,
		[ReleasedEnumMember()]
		Checkout = 0x10000001,
		[ReleasedEnumMember()]
		Disconnect = 0x10000002,
		[ReleasedEnumMember()]
		Import = 0x10000003,
		[ReleasedEnumMember()]
		Loaded = 0x10000004,
		[ReleasedEnumMember()]
		Closed = 0x10000005,
		/// <summary>
		/// TransactionSync lacks the whole-project bit, even though its ordinal 6 sits among the
		/// project-wide ones.
		/// </summary>
		[ReleasedEnumMember()]
		TransactionSync = 6,
		[ReleasedEnumMember()]
		Connect = 0x10000007,
		[ReleasedEnumMember()]
		ProfileChanged = 0x10000008,
		[ReleasedEnumMember()]
		Disabled = 0x10000009,
		/// <summary>
		/// Update, Locked, Unlocked and Commit (16, 17, 18 and 21) carry no high bit, so they count
		/// as per-object notifications.
		/// </summary>
		[ReleasedEnumMember()]
		Update = 16,
		[ReleasedEnumMember()]
		Locked = 17,
		[ReleasedEnumMember()]
		Unlocked = 18,
		/// <summary>
		/// 0x13 and 0x14 continue the ordinal as 19 and 20, between Unlocked 18 and Commit 21.
		/// </summary>
		[ReleasedEnumMember()]
		ClearAllCaches = 0x10000013,
		[ReleasedEnumMember()]
		OfflineModeChanged = 0x10000014,
		[ReleasedEnumMember()]
		Commit = 21
	}
	
	/// <summary>
	/// These are single-bit flags meant to be combined. For example, an external, locked item is 1
	/// | 2 = 3.
	/// </summary>
	[Flags]
	public enum SvnStatusFlags
	{
		[ReleasedEnumMember()]
		None = 0,
		[ReleasedEnumMember()]
		IsExternal = 1,
		[ReleasedEnumMember()]
		IsLocked = 2,
		[ReleasedEnumMember()]
		IsToBeIgnoredOnCommit = 4,
		/// <summary>
		/// HasTreeConflict, FileHasTreeConflict and DirectoryHasTreeConflict are distinct bits. A
		/// check for any tree conflict has to test all three.
		/// </summary>
		[ReleasedEnumMember()]
		HasTreeConflict = 8,
		[ReleasedEnumMember()]
		FileHasPropertyChanges = 16,
		[ReleasedEnumMember()]
		DirectoryHasPropertyChanges = 32,
		[ReleasedEnumMember()]
		FileIsCopied = 64,
		[ReleasedEnumMember()]
		DirectoryIsCopied = 128,
		[ReleasedEnumMember()]
		FileHasTreeConflict = 256,
		[ReleasedEnumMember()]
		DirectoryHasTreeConflict = 512,
		[ReleasedEnumMember()]
		FileIsReadOnly = 1024,
		[ReleasedEnumMember()]
		HasDeletedChildren = 4096,
		[ReleasedEnumMember()]
		HasExternalChildren = 8192,
		[ReleasedEnumMember()]
		HasInvisibleChildrenWithConflicts = 16384,
		[ReleasedEnumMember()]
		HasModifiedChildren = 32768,
		/// <summary>
		/// This is a different bit from IsLocked (2). A check that only tests IsLocked does not see
		/// this one.
		/// </summary>
		[ReleasedEnumMember()]
		IsLockedByOthers = 65536,
	}

	/// <summary>
	/// Denotes the various output format modes of the ScriptEngine.getSvnStatus(...) method
	/// </summary>
	[Flags]
	public enum SvnVersionInfoMode
	{
		/// <summary>
		/// No special output, equivalent to ticking zero check-boxes in the "Folder Version Info Settings" IDE dialog
		/// </summary>
		[ReleasedEnumMember()]
		None = 0x0000, 
		/// <summary>
		/// Use default output format, equivalent to the one generated when ticking the more commonly used check boxes (Project Time, Project Revision, Repository URL(Rootpath) in the "Folder Version Info Settings" IDE dialog)
		/// </summary>
		[ReleasedEnumMember()]
		Default = 0xFFFF,
		/// <summary>
		/// Use output format as used for persistent storage, equivalent to the one generated when ticking the persistent used check boxes (Project Time, Project Revision, Repository URL(Fullpath), Status in the "Folder Version Info Settings" IDE dialog)
		/// </summary>
		[ReleasedEnumMember()]
		Persist = 0xFFFE, 
	}
	
	/// <summary>
	/// Denotes the type of the SSH server key
	/// </summary>
	public enum SvnSshServerKeyType
	{
		/// <summary>
		/// No server key type is known
		/// </summary>
		[ReleasedEnumMember()]
		None = 0,
		/// <summary>
		/// Uses RSA.
		/// </summary>
		[ReleasedEnumMember()]
		Rsa,
		/// <summary>
		/// Uses DSS based on public key cryptography specified in NIST FIPS 186, Digital Signature Standard
		/// </summary>
		[ReleasedEnumMember()]
		Dss
	}
	
	/// <summary>
	/// Denotes the reasons why a SSH server could not be trusted
	/// </summary>
	[Flags]
	public enum SvnSshTrustFailures
	{
		/// <summary>
		/// No failure
		/// </summary>
		[ReleasedEnumMember()]
		None = 0,
		/// <summary>
		/// The server did not prove its identity by supplying a SSH public key
		/// </summary>
		[ReleasedEnumMember()]
		UnknownServerKey = 1,
		/// <summary>
		/// The supplied server SSH public key does not match with the one that has been supplied during configurating the repository with a username with ssh access
		/// </summary>
		[ReleasedEnumMember()]
		ServerKeyMismatch = 2,
		/// <summary>
		/// Mask that covers all authentication failures (Combination of <see cref="UnknownServerKey" /> and <see cref="ServerKeyMismatch" />)
		/// </summary>
		[ReleasedEnumMember()]
		MaskAllFailures = UnknownServerKey | ServerKeyMismatch
	}
}
#endregion
