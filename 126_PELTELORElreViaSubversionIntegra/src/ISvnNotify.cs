/*
 * Read-only view of one SVN notification: the command and action that produced it, the affected
 * object and URL, content, property and lock states, revisions, merge range, changelist and any
 * error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	[ReleasedInterface]
	public interface ISvnNotify
	{
		#region General info
		SvnCommandType CommandType { get; }
		SvnNotifyAction Action { get; }
		ISvnObjectInfo ObjectInfo { get; }
		Uri Url { get; }
		#endregion

		#region Properties
		string PropertyName { get; }
		SvnNotifyState ContentState { get; }
		SvnNotifyState PropertyState { get; }
		#endregion

		#region Locking
		ISvnLockInfo LockInfo { get; }
		SvnLockState LockState { get; }
		#endregion

		#region Versioning
		long Revision { get; }
		long OldRevision { get; }
		SvnNodeKind NodeKind { get; }
		IDictionary<string, ISvnPropertyValue> RevisionProperties{ get; }
		#endregion

		#region Merging
		/// <summary>
		/// Per ISvnMergeRange, End is the first revision after the range, so Start 5 and End 8
		/// cover revisions 5 to 7.
		/// </summary>
		ISvnMergeRange MergeRange { get; }
		#endregion

		#region Changelists
		string ChangelistName { get; }
		#endregion

		#region Error handling
		SvnException Error { get; }
		#endregion
	}

}
