using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RevisionControlHooks;

namespace PELTELOR.ElreVia.SubversionIntegration
{

	/// <summary>
	/// Released contract: callers depend on every signature here, so new behaviour goes into a
	/// derived interface instead of changing an existing member.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnProjectServices
	{
		void ImportProject (int nProjectHandle, Uri url, string stMessage, ISvnReporter reporter);

		/// <summary>
		/// Returns an int project handle, the same kind of handle the other project-level members
		/// take.
		/// </summary>
		int CheckoutProject (Uri url, ISvnRevision revision, string stProjectPath, string stProjectName, bool bLoadAsPrimaryProject, bool bOmitExternals, ISvnReporter reporter);

		/// <summary>
		/// Attaches the tree at url and revision beneath parentObject.
		/// </summary>
		void IncludeExternals (ISvnObjectId parentObject, Uri url, ISvnRevision revision, ISvnReporter reporter);

		void DisconnectProject (int nProjectHandle, ISvnReporter reporter);

		/// <summary>
		/// Boolean-recursion form; ISvnProjectServices6 and later add overloads that take an
		/// SvnDepth instead.
		/// </summary>
		void Update (IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, bool bRecursive, bool bOmitExternals, ISvnReporter reporter);

		void Switch (int nProjectHandle, Uri newUrl, ISvnRevision revision, ISvnReporter reporter);

		void Copy(int nProjectHandle, Uri newUrl, string stCommitMessage, ISvnReporter reporter);
		
		/// <summary>
		/// Locks and changelists are released by the commit unless bKeepLocks or bKeepChangelists
		/// is set.
		/// </summary>
		void Commit (IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bKeepLocks, bool bKeepChangelists, IEnumerable<string> changeLists, ISvnReporter reporter);

		/// <summary>
		/// nLimit caps how many log entries come back.
		/// </summary>
		IList<ISvnLogInfo> GetLog (ISvnObjectId objectId, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, ISvnReporter reporter);

		IList<ISvnStatusInfo> GetStatus (ISvnObjectId objectId, bool bRetrieveAllEntries, SvnDepth depth, bool bCheckRepository, IEnumerable<string> changeLists, ISvnReporter reporter);

		/// <summary>
		/// Boolean-recursion twin of the overload above, which takes an SvnDepth.
		/// </summary>
		IList<ISvnStatusInfo> GetStatus(ISvnObjectId objectId, bool bRetrieveAllEntries, bool bRecursive, bool bCheckRepository, IEnumerable<string> changeLists, ISvnReporter reporter);

		bool IsExternal (ISvnObjectId id);

		/// <summary>
		/// Takes a list of ids, while Resolve below handles a single id with an explicit
		/// SvnResolution.
		/// </summary>
		void Resolved (IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter);

		void Resolve (ISvnObjectId objectId, SvnResolution resolution, ISvnReporter reporter);

		/// <deprecated>This method is obsolet. Use <see cref="ISvnProjectServices17.RevertToBase"/> instead.</deprecated>
		[Obsolete("This method is obsolet. Use <see cref='ISvnProjectServices17.RevertToBase' /> instead.", true)]
		void Revert (IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter);

		/// <summary>
		/// ISvnProjectServices11 adds an overload that selects what to clean with CleanUpFlags.
		/// </summary>
		void CleanUp (int nProjectHandle, ISvnReporter reporter);

		/// <summary>
		/// With bStealLocks set, a lock held by someone else is taken over instead of failing the
		/// request.
		/// </summary>
		void Lock (IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bStealLocks, ISvnReporter reporter);

		void Unlock (IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter);
       
		/// <summary>
		/// Works on a whole project, while ISvnProjectServices16.RevalidateRemoteLocks takes
		/// individual objects.
		/// </summary>
		void RevalidateLocks(int nProjectHandle, ISvnReporter reporter);

		void AddToChangeList(IEnumerable<ISvnObjectId> objectIds, string stChangelist, ISvnReporter reporter);
		
		/// <summary>
		/// Takes no changelist name, so each object leaves whichever changelist it is in.
		/// </summary>
		void RemoveFromChangelist(IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter);

		ICollection<string> GetChangelistNames(int nProjectHandle, ISvnReporter reporter);

		IList<ISvnObjectInfo> GetChangelistContents(int nProjectHandle, ICollection<string> changelists, ISvnReporter reporter);

       	string GetChangelist(ISvnObjectId objectId, ISvnReporter reporter);

       	/// <summary>Returns the standard, wc properties defined for each object.</summary>
		/// <returns>
		/// a <see cref="IList{ISvnPropertyList}"/> containing one <see cref="ISvnPropertyList"/> oflect for each 
		/// [versioned] object in <paramref name="objectId"/>; an empty list, if no versioned objects exist for
		/// the supplied id.
		/// </returns>
		IList<ISvnPropertyList> GetPropertyList (ISvnObjectId objectId, ISvnRevision revision, bool bRecursive, ISvnReporter reporter);

		/// <summary>Returns the properties with the given odj <paramref name="stPropertyName"/></summary>
		/// <returns>
		/// a <see cref="IDictionary{ISvnObjectId, ISvnPropertyValue}"/> containing one <see cref="ISvnPropertyValue"/>
		/// object for each versioned object in <paramref name="objectId"/> for which the property with the given name exists.  
		/// </returns>
		IDictionary<ISvnObjectInfo, ISvnPropertyValue> GetPropertyValues (ISvnObjectId objectId, ISvnRevision revision, bool bRecursive, string stPropertyName, ISvnReporter reporter);

		/// <summary>
		/// With bRecursive set, the value is applied to the object and its children.
		/// </summary>
		void SetPropertyValue (ISvnObjectId objectId, bool bRecursive, string stPropertyName, ISvnPropertyValue propertyValue, ISvnReporter reporter);

		void DeleteProperty (ISvnObjectId objectId, bool bRecursive, string stPropertyName, ISvnReporter reporter);

		/// <summary>
		/// objectRevisionContext is a Guid passed alongside the object id and revision; mode is an
		/// SvnObjectRevisionMode.
		/// </summary>
		IMetaObjectStub GetObjectAtRevision (Guid objectRevisionContext, ISvnObjectId objectId, ISvnRevision revision, SvnObjectRevisionMode mode, ISvnReporter reporter);

		/// <summary>
		/// Compares two revisions of a whole project; bIgnoreAncestry is passed straight through.
		/// </summary>
		IList<ISvnDifference> GetDiffSummary (int nProjectHandle, ISvnRevision leftRevision, ISvnRevision rightRevision, bool bIgnoreAncestry, ISvnReporter reporter);

		/// <exception cref="AmbiguousWcSubversionModeException">if being called in wc mode and no working copy information could be found</exception>
		string GetWcRootDir (int nProjectHandle);

		/// <summary>Determines whether <paramref name="objectId"/> is under version control.</summary>
		/// <returns>
		/// <c>true</c>, *if the object exists in the working copy, is scheduled to be added or is under version control
		/// in <b>any</b> of them.
		/// </returns>
		bool IsVersioned (ISvnObjectId objectId);

		/// <summary>Adds potentially multiple objects in the working copy in one call ignoring errors.</summary>
		/// <remarks><para><paramref name="objectIds"/> therefore must be the open, top most elements in the plugin structure
		/// is passed <br />
		/// The recursive flag of an ISvnObjectId is not supported since all children are implicitly added. <br />
		/// At the moment no a-priori check is done if working copy root exist. The reported output may be therefore impose some work for the user.
		/// </para></remarks>
		void Add (IEnumerable<ISvnObjectId> objectIds);

		/// <summary>
		/// Validates the (un)select action of a user and possibly alters the selection according to registered selection
		/// verifier.
		/// </summary>
		/// <param name="userWantsToSelect">
		/// ISvnObjectId's the user wants to select
		/// </param>
		/// <param name="userWantsToDeSelect">
		/// ISvnObjectId's the user wants to deselect
		/// </param>
		/// <param name="selectedBeforeUserChange">
		/// ISvnObjectId's selected before the user change
		/// </param>
		/// <param name="finalSelection">
		/// The final selection to be applied
		/// </param>
		DialogResult VerifySelection(SvnSelectionVerificationAction action, ICollection<ISvnObjectId> userWantsToSelect, ICollection<ISvnObjectId> userWantsToDeSelect, ICollection<ISvnObjectId> selectedBeforeUserChange, out ICollection<ISvnObjectId> finalSelection);
	}

	/// <summary>
	/// Each numbered interface extends the previous one, so an implementation of a later version
	/// also serves every earlier contract.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnProjectServices2 : ISvnProjectServices
	{
		/// <summary>
		/// Non-obsolete revert that takes a target revision; the obsolete overloads point to
		/// RevertToBase.
		/// </summary>
		void Revert(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, ISvnReporter reporter);

		bool HasWorkingCopyData (int nProjectHandle);

		bool IsSubversionActive (int nProjectHandle);

		/// <summary>
		/// The bool result reports whether activation happened.
		/// </summary>
		bool ActivateSubversion (int nProjectHandle, ISvnReporter reporter);

		IEnumerable<ISvnInfo> GetInfo ( ISvnObjectId objectId, ISvnRevision revision, SvnDepth depth, IEnumerable<string> changeLists, ISvnReporter reporter);

		/// <summary>
		/// Two overloads: one checks an already fetched status entry, the other looks up the object
		/// by id.
		/// </summary>
		bool HasTreeConflict(ISvnStatusInfo info);
		bool HasTreeConflict (ISvnObjectId id);

		/// <summary>
		/// Same as the base CheckoutProject plus bAsLibrary; ISvnProjectServices7 replaces these
		/// booleans with SvnCheckoutFlags.
		/// </summary>
		int CheckoutProject ( Uri url, ISvnRevision revision, string stProjectPath, string stProjectName, bool bLoadAsPrimaryProject, bool bOmitExternals, bool bAsLibrary, ISvnReporter reporter);

		/// <summary>
		/// Adds bRetrieveAllProperties to the base GetLog signature.
		/// </summary>
		IList<ISvnLogInfo> GetLog ( ISvnObjectId objectId, ISvnRevisionRange revisionRange, int nLimit, bool bStopOnCopy, bool bRetrieveAllProperties, ISvnReporter reporter );
	}

	[ReleasedInterface]
	public interface ISvnProjectServices3 : ISvnProjectServices2
	{
		/// <summary>
		/// Binds an already open project to url at the given revision.
		/// </summary>
		void ConnectProject ( int nProjectHandle, Uri url, ISvnRevision revision, bool bOmitExternals, ISvnReporter reporter );

		/// <summary>
		/// Several revision ranges can be merged in one call; SvnMergeFlags controls the behaviour.
		/// </summary>
		void Merge ( int nProjectHandle, Uri url, IEnumerable<ISvnRevisionRange> revisionRange, SvnMergeFlags flags, ISvnReporter reporter );
	}

	/// <summary>
	/// <see cref="ISvnProjectServices4"/> extends the svn project services &mdash; and hence the components' 
	/// extension interface &mdash; by providing methods with declarative argument passing.  This way, applications
	/// can achieve better performance when several svn project services should be combined.
	/// </summary>
	/// <seealso cref="M:ISvnProjectServices4.VerifySelection(SvnSelectionVerificationAction,IEnumerable{ISvnObjectId},IEnumerable{ISvnObjectId},IEnumerable{ISvnObjectId},ref ISvnSelectionVerificationUrlAndRevisionData@,ICollection{ISvnObjectId}@,ICollection{ISvnObjectId}@,ICollection{ISvnObjectId}@,out ISvnSelectionVerificationArgs@)"/>
	[ReleasedInterface]
	public interface ISvnProjectServices4 : ISvnProjectServices3
	{
		/// <summary>
		/// ref urlsAndRevisions is read and may be rewritten; the out collections separate hook
		/// additions and removals from the final selection.
		/// </summary>
		DialogResult VerifySelection (SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> userWantsToSelect,
		                              IEnumerable<ISvnObjectId> userWantsToDeSelect, IEnumerable<ISvnObjectId> selectedBeforeUserChange,
		                              ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions, 
		                              out ICollection<ISvnObjectId> finalSelection, out ICollection<ISvnObjectId> addedByHooks, out ICollection<ISvnObjectId> removedByHooks,
		                              out ISvnSelectionVerificationArgs args);

		/// <summary>
		/// Reported variants return the final selection directly and send feedback through the
		/// reporter instead of returning a DialogResult.
		/// </summary>
		ICollection<ISvnObjectId> VerifySelectionReported (SvnSelectionVerificationAction action, ISvnObjectId objectId,
		                                                   ISvnReporter reporter);

		ICollection<ISvnObjectId> VerifySelectionReported (SvnSelectionVerificationAction action, IEnumerable<ISvnObjectId> ids,
		                                                   ISvnReporter reporter);

		ICollection<ISvnObjectId> VerifySelectionReported (SvnSelectionVerificationAction action,
		                                                   IEnumerable<ISvnObjectId> ids,
		                                                   ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions,
		                                                   ISvnReporter reporter);
	}

	/// <summary><see cref="ISvnProjectServices5"/> extends the component's extension interface with getter
	/// methods for svn project informations or verification args.</summary>
	[ReleasedInterface]
	public interface ISvnProjectServices5 : ISvnProjectServices4
	{
		/// <summary>Returns high-level statistics on the project working copy data.<seealso cref="M:ISvnProjectServices5.GetVersionSummary(int,Uri,ISvnReporter)" /></summary>
		ISvnProjectConfiguration GetProjectConfiguration (int nProjectHandle);

		/// <summary>Obtains a project version summary for the project identified by <paramref name="nProjectHandle"/>.</summary>
		/// <param name="trailUri">An optional parameter. Specifies a uri <i>relative to current project url</i> of a subdirectory whose specialized version should be consulted instead of this project.</param>
		/// <example><para>Subversion packs metadata for the working copy into one or more special .svn folders contained in the working copy.</para></example>
		ISvnWorkingCopyVersionSummary GetVersionSummary (int nProjectHandle, [Optional] Uri trailUri, [Optional] ISvnReporter reporter);

		/// <summary>
		/// Checks if "safe merging" is possible, i.e. if no objects with local changes are selected that are candidates for a possible merge.
		/// </summary>
		/// <returns>
		/// A <code>String</code> with the blocking reason for "safe merging", or <code>null</code> if safe merging is possible.
		/// </returns>
		string CheckObjectsPreventingSafeMerge(int nProjectHandle, ISvnReporter reporter);
		
		/// <summary>Retrieves conflicts and if there are tree conflicts (split from text, property conflicts), also the localized versions of the mine* and theirs* files</summary>
		/// <returns>
		/// <see cref="ISvnConflictsInfo"/> an aggregate providing all information about text file conflicts, tree conflicts
		/// as well as information about the localized, working and remote versions of the conflicted file.
		/// </returns>
		/// <param name="id">An <see cref="ISvnObjectId"/> identifying the object in question.</param>
		/// <param name="reporter">
		/// A reporter that serves as a notification and warning handler, may be <c>null</c>.
		/// </param>
		ISvnConflictsInfo GetSvnConflictsInfo(ISvnObjectId id, ISvnReporter reporter);

		/// <summary>Obtain conflicts information for the current svn project</summary>
		/// <param name="nProjectHandle">A project handle</param>
		/// <param name="reporter">
		/// A reporter that serves as a notification and warning handler, may be <c>null</c>.
		/// </param>
		/// <returns>
		/// <see cref="ISvnConflictsInfo"/> an aggregate providing all information about text file conflicts, tree conflicts
		/// as well as information about the localized, working and remote versions of the conflicted file.
		/// </returns>
		/// <seealso cref="ISvnProjectServices5.GetSvnConflictsInfo(ISvnObjectId,ISvnReporter)">For more information</seealso>
		ISvnConflictsInfo GetSvnConflictsInfo(int nProjectHandle, ISvnReporter reporter);
	}


	/// <summary>
	/// Default arguments on these members are compiled into the caller's code, so changing a
	/// default only takes effect once the caller is recompiled.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnProjectServices6 : ISvnProjectServices5
	{
		/// <summary>
		/// By default returns every entry, synthesizes object entries and recurses with
		/// SvnDepth.Infinity.
		/// </summary>
		IList<ISvnStatusInfo3> GetStatus (ISvnObjectId objectId, SvnGetStatusFlags flags = SvnGetStatusFlags.RetrieveAllEntries | SvnGetStatusFlags.SynthesizeObjectEntries, SvnDepth depth = SvnDepth.Infinity, IEnumerable<string> changeLists = null, ISvnReporter reporter = null);

		/// <deprecated>This method is obsolete. Use <see cref="ISvnProjectServices17.RevertToBase"/> instead.</deprecated>
		[Obsolete("This method is obsolet. Use <see cref='ISvnProjectServices17.RevertToBase' /> instead.", true)]
		void Revert (IEnumerable<ISvnObjectId> objectIds, SvnDepth depth = SvnDepth.Unknown, ISvnReporter reporter = null);

      /// <summary>Commit changes from working copy back to svn repository</summary>
      /// <param name="depth">
      /// How far to recurse into the subdirs (svnepth::unknown will do "the right thing").
      /// 
      /// For items that are PSNode children additionally be aware that providing "children" as <see cref="SvnDepth"/> will always behave as if "svndepth::files". This is due to the
      /// fact that the Update operation has different semantics for non-directory items compared to directory items (it can take versions different
      /// from those of the parent into working copy).
      /// </param>
      void Commit(IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bKeepLocks, bool bKeepChangelists,
		            SvnDepth depth, IEnumerable<string> changeLists, ISvnReporter reporter);
		
		/// <summary>
		/// Returns an ISvnObjectId for the object at its new location; use it after the call.
		/// </summary>
		ISvnObjectId ChangeLocation (ISvnObjectId id, string stNewLocation, ISvnReporter reporter);

		/// <summary>Checks out object from one URL into another one one host</summary>
		/// <exception cref="InconsistentSubversionOperationException">
		/// Raised when the check out from different urls is done on different node types (e.g. one object is a file, the other is a directory).
		/// </exception>
		void CheckLocation ( ISvnObjectId id, string stNewLocation, ISvnReporter reporter );

		/// <summary>
		/// SvnDepth overload of Update; later interfaces add further trailing optional flags.
		/// </summary>
		void Update(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, SvnDepth depth = SvnDepth.Infinity, bool bOmitExternals = false, ISvnReporter reporter = null);
	}

	/// <summary>
	/// Extends svn object services by specialized svn project services making project handles the predominant argument to pass
	/// to the service.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnProjectServices7 : ISvnProjectServices6
	{
		/// <summary>Verifies the <see cref="IRcsSelectionVerificationHookProvider"/>, <see cref="IAsynchroneousRcsSelectionVerificationHook"/>
		/// and <see cref="IIncrementalAsynchroneousRcsSelectionVerificationHook"/>.</summary>
		/// <see cref="M:ISvnProjectServices4.VerifySelection(SvnSelectionVerificationAction,IEnumerable{ISvnObjectId},IEnumerable{ISvnObjectId},IEnumerable{ISvnObjectId},ref ISvnSelectionVerificationUrlAndRevisionData@,ICollection{ISvnObjectId}@,ICollection{ISvnObjectId}@,ICollection{ISvnObjectId}@,out ISvnSelectionVerificationArgs@)" />
		DialogResult VerifySelection (RcsSelectionVerificationAction action, IEnumerable<ISvnObjectId> userWantsToSelect,
		                              IEnumerable<ISvnObjectId> userWantsToDeSelect, IEnumerable<ISvnObjectId> selectedBeforeUserChange,
		                              ref ISvnSelectionVerificationUrlAndRevisionData urlsAndRevisions,
		                              out ICollection<ISvnObjectId> finalSelection, out ICollection<ISvnObjectId> addedByHooks, out ICollection<ISvnObjectId> removedByHooks,
		                              out IRcsSelectionVerificationArgs args);

		/// <summary>
		/// params engineProjectAttributes comes last, so callers may omit it or list Guids inline.
		/// </summary>
		int CheckoutProject ( Uri url, ISvnRevision revision, string stProjectPath, string stProjectName, SvnCheckoutFlags flags, VersionCompatibilityManager.VersionUpdateFlags updateFlags, ISvnReporter reporter, params Guid[] engineProjectAttributes );

		/// <summary>
		/// Flag set that callers can take when they need no special checkout flags.
		/// </summary>
		SvnCheckoutFlags DefaultCheckoutFlags { get; }

		/// <summary>
		/// Checks a SvnCheckoutFlags combination.
		/// </summary>
		void ValidateCheckoutFlags(SvnCheckoutFlags flags);
	}

	/// <summary>
	/// Adds bRecursive to Lock and Unlock.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnProjectServices8 : ISvnProjectServices7
	{
		void Lock(IEnumerable<ISvnObjectId> objectIds, string stMessage, bool bStealLocks, bool bRecursive, ISvnReporter reporter);

		void Unlock(IEnumerable<ISvnObjectId> objectIds, bool bRecursive, ISvnReporter reporter);

		/// <deprecated>This method is obsolete. Use <see cref="ISvnProjectServices17.RevertToBase"/> instead.</deprecated>
		[Obsolete("This method is obsolet. Use <see cref='ISvnProjectServices17.RevertToBase' /> instead.", true)]
		void Revert(IEnumerable<ISvnObjectId> objectIds, bool bReleaseLocks = false, SvnDepth depth = SvnDepth.Unknown, ISvnReporter reporter = null);
	}

	[ReleasedInterface]
	public interface ISvnProjectServices9 : ISvnProjectServices8
	{
		/// <summary>
		/// Returns a new project handle for the revision, while nProjectHandle names the existing
		/// project.
		/// </summary>
		int GetProjectAtRevision ( Guid objectRevisionContext, int nProjectHandle, ISvnRevision revision, ISvnReporter reporter );
	}

	[ReleasedInterface]
	public interface ISvnProjectServices10 : ISvnProjectServices9
	{
		/// <summary>
		/// bReleaseLocks decides whether locks are dropped by the revert.
		/// </summary>
		void RevertProjectToRevision(int nProjectHandle, bool bReleaseLocks, ISvnRevision revision, ISvnReporter reporter);
	}

	[ReleasedInterface]
	public interface ISvnProjectServices11 : ISvnProjectServices10
	{
		/// <summary>
		/// Maps between the virtual project tree, ISvnObjectId and IPSNode.
		/// </summary>
		IRcsVirtualProject GetRcsProjectTree ( int projectHandle );

		ISvnObjectId GetObjectIdFor ( IRcsVirtualProjectNode node );

		IRcsVirtualProjectNode GetRcsVirtualNode ( ISvnObjectId id );

		IRcsVirtualProjectNode GetRcsVirtualNode ( ISvnObjectInfo info );

		bool IsUpToDate (IRcsVirtualProjectNode node);

		ISvnObjectInfo2 GetObjectInfoFor (ISvnObjectId id);

		IPSNode GetPsNodeFor (ISvnObjectId id);

		void CleanUp (int nProjectHandle, CleanUpFlags whatToClean, ISvnReporter reporter);
	}

	[ReleasedInterface]
	public interface ISvnProjectServices12 : ISvnProjectServices11
	{
		/// <summary>
		/// revision and reporter are optional, so calls written for the ISvnProjectServices base
		/// Copy signature still compile.
		/// </summary>
		void Copy(int nProjectHandle, Uri newUrl, string stCommitMessage, ISvnRevision revision = null, ISvnReporter reporter = null);

		void ResynchronizeProject ( int nProjectHandle, ISvnReporter reporter = null );

		/// <summary>
		/// forceRewrite defaults to true.
		/// </summary>
		void SynchronizeProjectProfile ( int nProjectHandle, bool forceRewrite = true, ISvnReporter reporter = null );

		void SynchronizeProfileFileSchedule ( int nProjectHandle, ISvnReporter reporter = null );

		/// <summary>
		/// Adds SvnVersionInfoMode to the base ImportProject signature.
		/// </summary>
		void ImportProject ( int nProjectHandle, Uri url, string stMessage, SvnVersionInfoMode versionInfoMode, ISvnReporter reporter );
	}

	[ReleasedInterface]
	public interface ISvnProjectServices13 : ISvnProjectServices12
	{
		/// <summary>
		/// ref revision may be replaced by the verified revision; local and remote hook arguments
		/// are returned separately.
		/// </summary>
		ICollection<ISvnObjectId> VerifySelectionForUpdateReported(ICollection<ISvnObjectId> ids, ref ISvnRevision revision, bool recursive, bool omitExternals,
											   out ICollection<ISvnObjectId> addedByHooks, out ICollection<ISvnObjectId> removedByHooks,
											   out IRcsSelectionVerificationArgs localArgs, out IRcsSelectionVerificationArgs remoteArgs, ISvnReporter reporter = null);

		/// <summary>Verifies selection with respect to registered selection verifiers and expository revisions.</summary>
		/// <param name="localArgs">Returns the <see cref="IRcsSelectionVerificationArgs"/> passed to the local <see cref="IAsynchroneousRcsSelectionVerificationHook"/> instance.</param>
		/// <param name="remoteArgs">Returns the <see cref="IRcsSelectionVerificationArgs"/> passed to the remote <see cref="IAsynchroneousRcsSelectionVerificationHook"/> instance.</param>
		/// <remarks>This operation adds the working copy root associated with the given list of ids to the selection. Therefore it may alter the <i>userWantsToSelect</i> argument.</remarks>
		ICollection<ISvnObjectId> VerifySelectionForUpdateReported(ICollection<ISvnObjectId> ids, ref ISvnRevision revision, bool recursive, bool omitExternals,
			out ICollection<ISvnObjectId> addedByHooks, out ICollection<ISvnObjectId> removedByHooks, 
			ISvnReporter reporter = null);

		/// <summary>
		/// Shortest overload: defaults to recursive and includes externals.
		/// </summary>
		ICollection<ISvnObjectId> VerifySelectionForUpdateReported(ICollection<ISvnObjectId> ids, ref ISvnRevision revision, bool recursive = true, bool omitExternals = false, ISvnReporter reporter = null);
	}

	[ReleasedInterface]
	public interface ISvnProjectServices14 : ISvnProjectServices13
	{
		/// <summary>
		/// recursively comes last and is non-optional to keep this overload distinct from
		/// ISvnProjectServices2.Revert.
		/// </summary>
		void Revert(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, ISvnReporter reporter, bool recursively);
	}

	[ReleasedInterface]
	public interface ISvnProjectServices15 : ISvnProjectServices14
	{
		/// <summary>
		/// bThrowOnPredictedTreeConflict makes the call throw on a predicted tree conflict; the
		/// default false leaves that off.
		/// </summary>
		void Update(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, SvnDepth depth = SvnDepth.Infinity, bool bOmitExternals = false, ISvnReporter reporter = null, bool bThrowOnPredictedTreeConflict = false);

		void RevertProjectToRevision(int nProjectHandle, bool bReleaseLocks, ISvnRevision revision, ISvnReporter reporter, bool bThrowOnPredictedTreeConflict = false);
	}

	[ReleasedInterface]
	public interface ISvnProjectServices16 : ISvnProjectServices15
	{
		/// <summary>
		/// Works per object, unlike the project-wide RevalidateLocks.
		/// </summary>
		void RevalidateRemoteLocks(IEnumerable<ISvnObjectId> objectIds, ISvnReporter reporter);
	}

	[ReleasedInterface]
	public interface ISvnProjectServices17 : ISvnProjectServices16
	{
		/// <summary>
		/// releaseLocks defaults to false, so locks stay unless asked for.
		/// </summary>
		void DisconnectProject(int nProjectHandle, ISvnReporter reporter, bool releaseLocks = false);

		/// <summary>
		/// bInspectIncomingProfile and isProjectOperation both default to true.
		/// </summary>
		void Update(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, SvnDepth depth = SvnDepth.Infinity, bool bOmitExternals = false, ISvnReporter reporter = null, bool bThrowOnPredictedTreeConflict = false, bool bInspectIncomingProfile = true, bool isProjectOperation = true);

		void Switch(int nProjectHandle, Uri newUrl, ISvnRevision revision, ISvnReporter reporter, bool bInspectIncomingProfile = true);

		void RevertProjectToRevision(int nProjectHandle, bool bReleaseLocks, ISvnRevision revision, ISvnReporter reporter, bool bThrowOnPredictedTreeConflict = false, bool bInspectIncomingProfile = true);

		/// <summary>
		/// Unlike the other revisions, bInspectIncomingProfile has no default here, so callers must
		/// choose it.
		/// </summary>
		void Revert(IEnumerable<ISvnObjectId> objectIds, ISvnRevision revision, ISvnReporter reporter, bool recursively, bool bInspectIncomingProfile, bool isProjectOperation = true);

		/// <summary>
		/// Replacement for the obsolete Revert overloads; every argument is required.
		/// </summary>
		void RevertToBase(IEnumerable<ISvnObjectId> objectIds, bool bReleaseLocks, SvnDepth depth, ISvnReporter reporter, bool bInspectIncomingProfile);
	}
}
