using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
namespace PELTELOR.ElreVia.SubversionIntegration
{	
	/// <summary>
	/// The attribute sits above the doc comment, so the summary is not attached to the interface by
	/// the compiler; keep that order in mind when moving either.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Provides access to data relevant for <see cref="SvnConflict"/>
	/// </summary>
	public interface ISvnConflictData
	{
		/// <summary>
		/// The name of the subject object's property that caused the conflict
		/// </summary>
		string PropertyName { get; }
		/// <summary>
		/// The "OnDisk" filename of the subject object's BASE version, if any.
		/// </summary>
		string BaseFile { get; }
		/// <summary>
		/// A "On Disk" file path containing the subject object's merged version, if any.
		/// </summary>
		string MergedFile { get; }
		/// <summary>
		/// The "OnDisk" filename of the subject object's locally modified version, if any.
		/// </summary>
		string MyFile { get; }
		/// <summary>
		/// The "OnDisk" filename of the subject object's version scheduled to be committed, if any.
		/// </summary>
		string TheirFile { get; }
		/// <summary>
		/// Conflict operation that provoked the conflict
		/// </summary>
		SvnOperation Operation { get; }
		/// <summary>
		/// The action that has been used to create the conflict if #m_enmConflictReason
		/// equals SvnConflictReason#obstructed.
		/// Action of the remote change in a tree conflict. This is used in
		/// combination with #m_enmConflictReason.
		/// </summary>
		SvnConflictAction ConflictAction { get; }
		/// <summary>
		/// The reason why the tree conflict has been caused, if any.
		/// </summary>
		SvnConflictReason ConflictReason { get; }
		/// <summary>
		/// Conflict type. If this structure describes a property conflict, the value
		/// will be SvnConflictType#property, otherwise it will be SvnConflictType#tree
		/// </summary>
		SvnConflictType ConflictType { get; }
		/// <summary>
		/// Conflict left-hand source file description, if any. Only valid for tree
		/// conflicts with #m_enmConflictReason equal to SvnConflictReason#moved_away,
		/// SvnConflictReason#deleted and #m_enmOperation equal to SvnOperation#update or
		/// SvnOperation#switchTo
		/// </summary>
		ISvnConflictSource LeftSource { get; }
		/// <summary>
		/// Conflict right-hand described file description, if any. Only valid for tree
		/// conflicts with #m_enmConflictReason equal to SvnConflictReason#moved_away,
		/// SvnConflictReason#deleted and #m_enmOperation equal to SvnOperation#update or
		/// SvnOperation#switchTo.
		/// In other cases, the description of the source of local change is available
		/// from the structure containing this structure.
		/// </summary>
		ISvnConflictSource RightSource { get; }
	}
	/// <summary>
	/// Each conflict data level inherits the previous one, so a consumer holding ISvnConflictData2
	/// can test for the higher levels by casting.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Provides access to data relevant for <see cref="SvnConflict"/>
	/// </summary>
	public interface ISvnConflictData2 : ISvnConflictData
	{
		/// <summary>
		/// Whether or not `PropertyFile' and all the conflict fields in #_property
		/// represent binary or text data
		/// </summary>
		bool IsBinary { get; }
		/// <summary>
		/// Node kind of the conflicted subject object in the working copy - that is, what does the name ConflictedName
		/// refer to?
		/// </summary>
		SvnNodeKind NodeKind { get; }
	}
	/// <summary>
	/// Repeating ISvnConflictData in the base list changes nothing, since ISvnConflictData2 already
	/// inherits it; the object copies below are typed as object, so callers must cast.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Provides access to data relevant for <see cref="SvnConflict"/>
	/// </summary>
	public interface ISvnConflictData3 : ISvnConflictData2, ISvnConflictData
	{
		/// <summary>
		/// Information about the parent of the conflicted subject object
		/// </summary>
		ISvnInfo ParentInfo { get; }
		/// <summary>
		/// The GUID of the meta object property that has reported the conflict
		/// </summary>
		Guid MetaObjectPropertyGuid { get; }
		/// <summary>
		/// The copy of the subject's object's BASE revision, if any.
		/// </summary>
		object BaseObject { get; }
		/// <summary>
		/// A copy of the subject's merged version, if any.
		/// </summary>
		object MergedObject { get; }
		/// <summary>
		/// A copy of the subject's locally modified version, if any.
		/// </summary>
		object MyObject { get; }
		/// <summary>
		/// A copy of the subject's version scheduled to be committed, if any.
		/// </summary>
		object TheirObject { get; }
		/// <summary>
		/// A copy of the subject's locally working version, if any
		/// </summary>
		object WorkingObject { get; }
		/// <summary>
		/// The mime-type of #m_sPropertyBaseFile in `prop_base', or NULL if that file
		/// is not binary.
		/// </summary>
		string MimeType { get; }
		/// <summary>
		/// Absolute path to the item in the local filesystem that has reported the conflict
		/// </summary>
		string FullPath { get; }
	}
	/// <summary>
	/// Adds the property conflict path and reject file to the full ISvnConflictData3 chain.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Provides access to data relevant for <see cref="SvnConflict"/>
	/// </summary>
	public interface ISvnConflictData4 : ISvnConflictData3, ISvnConflictData2, ISvnConflictData
	{
		/// <summary>
		/// Path in the repository associated with the property conflict
		/// </summary>
		string Name
		{
			get;
		}
		/// <summary>
		/// Name of a file containing rejected incoming changes.
		/// </summary>
		string PropertyRejectFile
		{
			get;
		}
	}

	/// <summary>
	/// Plain value holder for one side of a tree conflict; Revision is a raw number, not an
	/// ISvnRevision.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Description of one side of a tree conflict
	/// </summary>
	public interface ISvnConflictSource
	{
		/// <summary>
		/// The URL of the source
		/// </summary>
		Uri Url { get; }
		/// <summary>
		/// The repository path of the source as URL
		/// </summary>
		Uri RepositoryPathUrl { get; }
		/// <summary>
		/// The root URL of the repository
		/// </summary>
		Uri RepositoryRootUrl { get; }
		/// <summary>
		/// The revision of the source
		/// </summary>
		long Revision { get; }
	}

	/// <summary>
	/// Only adds the node kind of the source; consumers that need it must cast from
	/// ISvnConflictSource.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Extended description of one side of a tree conflict
	/// </summary>
	public interface ISvnConflictSource2 : ISvnConflictSource
	{
		/// <summary>
		/// The node kind of the source
		/// </summary>
		SvnNodeKind NodeKind { get; }
	}

	
	/// <summary>
	/// Summarizes the possible reasons why a resolution solution was not successful.
	/// </summary>
	public enum ISvnConflictSolutionResult
	{
		/// <summary>
		/// The resolution process was successful. All conflicts within its scope are resolved (but new conflicts may have materialized)
		/// </summary>
		[ReleasedEnumMember]
		Solved = 1,
		/// <summary>
		/// The resolution process was not started at all. The conflicts that were addressed within the given scope are in the same state as before, i.e. no conflicts
		/// have been resolved by the conflict list update operation.
		/// </summary>
		[ReleasedEnumMember]
		Nothing = 2,
		/// <summary>
		/// The resolution process was not successful, but the conflict going resolved was partially modified or replaced by a new conflict, so that it can be considered
		/// partially resolved.
		/// </summary>
		[ReleasedEnumMember]
		Partial = 3
	}

	/// <summary>
	/// Equality is part of the contract, so scope items can be compared and de-duplicated across
	/// solvers.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Represents an item (an info that provides the subject and a conflict that's on the given subject) associated with a conflict that can be touched by a conflict
	/// solver.
	/// </summary>
	public interface ISvnConflictSolutionScopeItem : IEquatable<ISvnConflictSolutionScopeItem>
	{
		/// <summary>
		/// The subject
		/// </summary>
		ISvnInfo2 Subject { get; }
		/// <summary>
		/// The conflict. The conflict may not be located in the given <see cref="Subject"/>, but in some of its children
		/// </summary>
		ISvnConflictData Conflict { get; }
	}

	/// <summary>
	/// A solver is run synchronously by Execute; IsObsoletedBy lets the caller drop solvers whose
	/// scope an earlier solution already changed.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// A solver for property or tree conflicts
	/// </summary>
	public interface ISvnConflictSolver
	{
		/// <summary>
		/// Name of the solver
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Description of the solving process
		/// </summary>
		string Description { get; }
		/// <summary>
		/// Actions done by this solver
		/// </summary>
		IEnumerable<ISvnConflictSolutionScopeItem> Scope { get; }
		/// <summary>
		/// Type of the solver
		/// </summary>
		SvnConflictResolverType Type { get; }

		/// <summary>
		/// Execute the solving process (synchronous call)
		/// </summary>
		/// <returns>Information about its result</returns>
		ISvnConflictSolutionResult Execute();
		/// <summary>
		/// Determines if this solver is obsoleted by the given update information
		/// </summary>
		/// <param name="info">The information</param>
		/// <returns><c>true</c> if it is obsoleted, <c>false</c> otherwise</returns>
		bool IsObsoletedBy(ISvnConflictResolverUpdateInfo info);
	}
	
	/// <summary>
	/// Snapshot of one conflict evaluation; the CreateScope and CreateSolver factories let handlers
	/// build solvers without implementing the interfaces themselves.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Information about a conflict class 
	/// </summary>
	public interface ISvnConflictsInfo
	{
		/// <summary>
		/// The full know working copy information as used for the given update request
		/// </summary>
		IEnumerable<ISvnInfo2> FullWorkingCopyInfo { get; }
		/// <summary>
		/// List of the conflicts that have been determined
		/// </summary>
		IEnumerable<ISvnInfo2> AllConflicts { get; }
		/// <summary>
		/// All tree conflicts that have been determined
		/// </summary>
		IEnumerable<ISvnInfo2> TreeConflicts { get; }
		/// <summary>
		/// All simple conflicts that have been determined
		/// </summary>
		IEnumerable<ISvnInfo2> SimpleConflicts { get; }
		/// <summary>
		/// Project structure that is used for conflict handler operation
		/// </summary>
		IProjectStructure4 ProjectStructure { get; }
		/// <summary>
		/// The symbolic reporter
		/// </summary>
		ISvnReporter Reporter { get; }
		/// <summary>
		/// Extrapolates the parent of a given info
		/// </summary>
		/// <param name="info">The info whose parent has to be determined</param>
		/// <returns>The parent or <c>null</c> if it doesn't exist, e.g. for the project root node</returns>
		ISvnInfo2 GetParentOf(ISvnInfo2 info);
		/// <summary>
		/// Get the direct children of a given <see cref="ISvnInfo2"/>
		/// </summary>
		/// <param name="info">The info to be investigated</param>
		/// <returns>Direct children</returns>
		IEnumerable<ISvnInfo2> GetChildrenOf(ISvnInfo2 info);

		/// <summary>
		/// Create a <see cref="ISvnConflictSolutionScopeItem "/> that represents a located conflict data structure and its subject
		/// </summary>
		/// <param name="info">The subject</param>
		/// <param name="data">The conflict that is located on the subject</param>
		/// <returns>A scope item</returns>
		ISvnConflictSolutionScopeItem CreateScope(ISvnInfo2 info, ISvnConflictData2 data);
		/// <summary>
		/// Create a <see cref="ISvnConflictSolver">local conflict solver</see>.
		/// </summary>
		/// <param name="stName">The name to use in the user interface</param>
		/// <param name="stDescription">The user-understandable description</param>
		/// <param name="executor">The solution executor to use</param>
		/// <param name="type">The type of the solver, i.e. if it affects property or tree conflicts</param>
		/// <param name="obsoleteChecker">The checker for detection if the new scope has been obsoleted by a update</param>
		/// <param name="scope">All items that are affected by this solver</param>
		/// <returns>A conflict solver</returns>
		ISvnConflictSolver CreateSolver(string stName, string stDescription, SvnConflictSolutionExecutor executor, SvnConflictResolverType type, Predicate<ISvnConflictResolverUpdateInfo> obsoleteChecker, params ISvnConflictSolutionScopeItem[] scope);
		/// <summary>
		/// Create a <see cref="ISvnConflictSolver">local conflict solver</see>.
		/// </summary>
		/// <param name="stName">The name to use in the user interface</param>
		/// <param name="stDescription">The user-understandable description</param>
		/// <param name="executor">The solution executor to use</param>
		/// <param name="type">The type of the solver, i.e. if it affects property or tree conflicts</param>
		/// <param name="obsoleteChecker">The checker for detection if the new scope has been obsoleted by a update</param>
		/// <param name="scope">All items that are affected by this solver</param>
		/// <returns>A conflict solver</returns>
		ISvnConflictSolver CreateSolver(string stName, string stDescription, SvnConflictSolutionExecutor executor, SvnConflictResolverType type, Predicate<ISvnConflictResolverUpdateInfo> obsoleteChecker, IEnumerable<ISvnConflictSolutionScopeItem> scope);
	}
	
	/// <summary>
	/// Passed after a solution step; the new and vanished lists are what IsObsoletedBy and
	/// GetAdditionalConflictSolvers evaluate.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Information about conflicts emerged after a conflict solution process
	/// </summary>
	public interface ISvnConflictResolverUpdateInfo : ISvnConflictsInfo
	{
		/// <summary>
		/// List of conflicts that were still detected before updating but are gone now after updating (should go contradictive to new conflicts)
		/// </summary>
		IEnumerable<ISvnInfo2> VanishedConflicts { get; }
		/// <summary>
		/// List of new tree conflicts
		/// </summary>
		IEnumerable<ISvnInfo2> NewTreeConflicts { get; }
		/// <summary>
		/// List of new property conflicts
		/// </summary>
		IEnumerable<ISvnInfo2> NewSimpleConflicts { get; }
	}

	/// <summary>
	/// Handlers are queried once for the initial solvers and again after each solution step for the
	/// solvers it newly needs.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Conflict handler object to provide domain-specific conflict resolver for property or tree conflicts
	/// </summary>
	public interface ISvnConflictHandler
	{
		/// <summary>
		/// Name of the conflict resolver
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Enumerate all conflict solvers for the given information set
		/// </summary>
		/// <param name="info">The local and remote information to be considered</param>
		/// <param name="mode">The resolver mode</param>
		/// <param name="callback">The progress callback</param>
		/// <param name="reporter">The symbolic reporter</param>
		/// <returns>All solvers</returns>
		IEnumerable<ISvnConflictSolver> GetConflictSolvers(ISvnConflictsInfo info, SvnConflictResolutionMode mode, IProgressCallback callback, ISvnReporter reporter);
		/// <summary>
		/// Lists all conflict solvers introduced newly by a conflic solution step
		/// </summary>
		/// <param name="info">The additional information</param>
		/// <param name="mode">The resolver mode</param>
		/// <param name="callback">The progress callback</param>
		/// <param name="reporter">The symbolic reporter</param>
		/// <returns>All solvers</returns>
		IEnumerable<ISvnConflictSolver> GetAdditionalConflictSolvers(ISvnConflictResolverUpdateInfo info, SvnConflictResolutionMode mode, IProgressCallback callback, ISvnReporter reporter);
	}

}
