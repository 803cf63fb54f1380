using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Every Push has a matching Pop on a stack, so calls must be paired in reverse order, for
	/// example in try/finally, or a later operation sees a stale handler.
	/// </summary>
	[ReleasedInterface]
	/// <summary>
	/// Interface that provides services for handling SVN events
	/// </summary>
	public interface ISvnEventServices
	{
		/// <summary>
		/// Pushes an authentication handler into the handler stack. Authentication data is owned by the ElreVia base plugin from version 2.2
		/// onwards, which means that the SVN plugin can only get and cache authentication data passed by other plugins via this kind of event.
		/// With this fact in mind it is reasonable to push a handler that is as specific as the operation and the query is, so that the least number
		/// of authentication queries is sent, or a single dummy handler that returns no cached authentication information at all for every situation.
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		void PushAuthenticationHandler(EventHandler<SvnAuthenticationEventArgs> handler);
		/// <summary>
		/// Pops an authentication handler from the handler stack
		/// </summary>
		void PopAuthenticationHandler();
		/// <summary>
		/// Pushes a commit recursion conflict handler into the handler stack
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		/// <remarks>
		/// If a handler is set, then the SVN plugin asks the user what to do if he selects some items for commit that will cause a not-skipped disabled selection inconsistency,
		/// seebelow. Important to consider is that there is one (or art loest eine) situation that leads to this: moving or renaming a source file (not an object) that belongs
		/// to an object that is not completely covered by the selection, but last known location is out of the selection. See above. Then a handler is supported, because then
		/// the only option is to ignore the source or skip the move operation completely (online version). If you do not provide a handler, basically the user will be affected the
		/// same way. But usability is worthier if no user input is required.
		/// <para>
		/// If no handler for commits is provided, this will cause the automatic commit operation to be canceled when the situation described above occurs.
		/// </para>
		/// <para>
		/// If however a handler is supplied and it resolves teh situation, you have to make sure all unexpandable directories that contain moved objects are added to the commit.
		/// For this goal, you can use ISvnCommonServices.GetSiblings.
		/// </para>
		/// </remarks>
		void PushCommitRecursionConflictHandler(EventHandler<SvnSelectionRecursionConflictEventArgs> handler);
		/// <summary>
		/// Pops a commit recursion conflict handler from the handler stack
		/// </summary>
		void PopCommitRecursionConflictHandler();

		/// <summary>
		/// Pushes a revert recursion conflict handler into the handler stack
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		/// <remarks>
		/// If a handler is set, then the SVN plugin asks the user what to do if he selects some items for commit that will cause a not-skipped disabled selection inconsistency, 
		/// seebelow. Important to consider is that there is one (or art loest eine) situation that leads to this: moving or renaming a source file (not an object) that belongs
		/// to an object that is not completely covered by the selection, but last known location IS in the selection. See above. Then a handler is supported, because then
		/// the only options is to ignore the source or skip the move operation completely (online version). If you do not provide a handler, basically the user will be affected the
		/// same way. But usability is worthier if no user input is required.
		/// 
		/// If no handler for reverts is provided, this issues the automatic revert operation to be canceled when the situation described above occurs.
		/// </remarks>
		void PushRevertRecursionConflictHandler(EventHandler<SvnSelectionRecursionConflictEventArgs> handler);
		/// <summary>
		/// Pops a revert recursion conflict handler from the handler stack
		/// </summary>
		void PopRevertRecursionConflictHandler();

		/// <summary>
		/// Pushes a selection hook conflict handler into the handler stack
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		/// <remarks>
		/// If a handler is set, then the SVN plugin asks the user what to do if he selects some items for commit that will cause a not-skipped disabled selection inconsistency, 
		/// seebelow. Important to consider is that there is one (or art loest eine) situation that leads to this: moving or renaming a source file (not an object) that belongs
		/// to an object that is not completely covered by the selection, but last known location IS in the selection. See above. Then a handler is supported, because then
		/// the only options is to ignore the source or skip the move operation completely (online version). If you do not provide a handler, basically the user will be affected the
		/// same way. But usability is worthier if no user input is required.
		/// 
		/// If no handler for reverts is provided, this is the automatic revert operation to be canceled when the situation described above occurs.
		/// </remarks>
		void PushSelectionHookConflictHandler(EventHandler<SvnSelectionHookConflictEventArgs> handler);
		/// <summary>
		/// Pops a selection hook conflict handler from the handler stack
		/// </summary>
		void PopSelectionHookConflictHandler();
		/// <summary>
		/// Pushes a commit orphaned child handler into the handler stack
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		/// <remarks>
		/// If a handler is set the SVN plugin asks for the user decision what to do if an operation that should affect an item would reside in
		/// an unversioned parent directory, i.e. an item that has to exist in the repository for the operation to be successful. This applies mainly
		/// to unversioned items a commit is attempted to. Then the parents of the unversioned items must be added to the commit, but doing so
		/// could invade the users wish not to commit that grandfather of the commit node at all. If no handler is attached, the SVN plugin assumes
		/// that no parents must be added implicitly and the operation if going to fail with an exception.
		/// </remarks>
		void PushCommitOrphanedChildHandler(EventHandler<SvnSelectionOrphanedChildEventArgs> handler);
		/// <summary>
		/// Pops a commit orphaned child handler from the handler stack
		/// </summary>
		void PopCommitOrphanedChildHandler();
		/// <summary>
		/// Pushes a revert orphaned child handler into the handler stack
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		/// <remarks>
		/// If a handler is set the SVN plugin attempts to determine the node kind of the unversioned parent, that would reside svn /path/to/file.
		/// This operation can fail if the file cannot be read with an I/O error, e.g. the internet connection is down. Then the provided
		/// negative value is taken over.
		/// </remarks>
		void PushRevertOrphanedChildHandler(EventHandler<SvnSelectionOrphanedChildEventArgs> handler);
		/// <summary>
		/// Pops a revert orphaned child handler from the handler stack
		/// </summary>
		void PopRevertOrphanedChildHandler();
		/// <summary>
		/// Pushes a rollback required handler into the handler stack
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		void PushRollbackRequiredHandler(EventHandler<SvnRollbackRequiredEventArgs> handler);
		/// <summary>
		/// Pops a rollback required conflict handler from the handler stack
		/// </summary>
		void PopRollbackRequiredHandler();
		/// <summary>
		/// Pushes a selection crosses external handler into the handler stack
		/// </summary>
		/// <param name="handler">The handler to be pushed</param>
		/// <remarks>
		/// If a handler is set then the "include in commit" flag will be set. Else the commit operation is cancelled.
		/// If the flag should not be set, the handler can set the props unproccesed to indicate this. Do that if the user chooses to skip the
		/// external object which then refers to the folder external limit, not the parent object that is not touched by this external.
		/// </remarks>
		void PushSelectionCrossesExternalHandler(EventHandler<SvnSelectionCrossesExternalEventArgs> handler);
		/// <summary>
		/// Pops a selection crosses extenral handler from the handler stack
		/// </summary>
		void PopSelectionCrossesExternalHandler();
		/// <summary>
		/// Pushes a handler for the query if an project with the same UUID already exists in the same revision context
		/// </summary>
		/// <param name="handler">The event handler</param>
		void PushProjectAlreadyExistsHandler(EventHandler<SvnProjectAlreadyExistsEventArgs> handler);
		/// <summary>
		/// Pops an already opened query handler from the stack
		/// </summary>
		void PopProjectAlreadyExistsHandler();
		/// <summary>
		/// Programmatical notification if the status of an object has been changed.
		/// </summary>
		event EventHandler<SvnStatusChangedEventArgs> StatusChanged;
		/// <summary>
		/// Is raised for some time when a consistency check is to be done on a selection
		/// </summary>
		event EventHandler<SvnConcistencyCheckArgs> ConsistencyChecking;
	}
	/// <summary>
	/// Adds the working copy upgrade query; push and pop it in pairs like the handlers of the base
	/// interface.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnEventServices2 : ISvnEventServices
	{
		#region Handler for older repositories
		/// <summary>
		/// Pushes a handler for the query if an working copy of an older repostory should be updated autoatically, in ElreVia, the query is included in the authentication query
		/// </summary>
		/// <param name="handler">The event handler</param>
		void PushWorkingCopyUpgradeNeededHandler(EventHandler<SvnWorkingCopyUpgradeNeededEventArgs> handler);
		/// <summary>
		/// Pops an already opened query handler from the stack
		/// </summary>
		void PopWorkingCopyUpgradeNeededHandler();
		#endregion
	}
	/// <summary>
	/// Adds only an event, raised before a remote cache is cleared, so listeners can drop data
	/// derived from it.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnEventServices3 : ISvnEventServices2
	{
		#region Cache invocation
		/// <summary>
		/// Raised before any remote information cache is cleared. If a repository update occurs, this is done automatically. Listeners that depend
		/// on the remote cache to be up to date should react on this event.
		/// </summary>
		event EventHandler<EventArgs> RemoteCacheClearing;
		#endregion
	}

	/// <summary>
	/// Archiver handlers can steer the archiver itself, not only its progress display, so a pushed
	/// handler must stay consistent for its whole registration.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnEventServices4 : ISvnEventServices3
	{
		#region Archive operations
		/// <summary>
		/// Pushes a handler for archive communication. This handler cannot only affect the display of progress information, but
		/// also the behavior of the archiver's core algorithms, because the archiver is state driven and the sender of the notification
		/// objects can distinguish between different states in their progress callbacks.
		/// 
		/// In the time when this handler is registered, any SVN plugin command that propagates to an archiver execution may result in messages
		/// being passed to this handler.
		/// </summary>
		/// <param name="handler">The communicator to push</param>
		void PushArchiverMessageHandler(EventHandler<SvnArchiverEventArgs> handler);
		/// <summary>
		/// Pops the currently active archive communication handler from the stack
		/// </summary>
		void PopArchiverMessageHandler();
		/// <summary>
		/// Pushes a handler for an archive prompt. The prompt can be used by external programs to implement additional user interaction.
		/// </summary>
		/// <param name="handler">The handler to used for archive prompt notifications</param>
		void PushArchiverPromptHandler(EventHandler<SvnArchiverPromptEventArgs> handler);
		/// <summary>
		/// Pops the active archive prompt handler from the stack
		/// </summary>
		void PopArchiverPromptHandler();
		#endregion
	}
	/// <summary>
	/// Adds the query raised during tree conflict solution; pair each push with a pop.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnEventServices5 : ISvnEventServices4
	{
		#region Conflict solving query
		/// <summary>
		/// Pushes a conflict resolution query handler to the stack
		/// </summary>
		/// <param name="handler">The handler</param>
		/// <remarks>
		/// The query handler can be raised during tree conflict solution
		/// </remarks>
		void PushConflictResolutionQueryHandler(EventHandler<SvnConflictResolutionQueryEventArgs> handler);
		/// <summary>
		/// Pops the opened conflict resolution query hnalder from the handler stack
		/// </summary>
		void PopConflictResolutionQueryHandler();
		#endregion
	}
	/// <summary>
	/// Adds the default tree conflict handler user query; pair each push with a pop.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnEventServices6 : ISvnEventServices5
	{
		#region Default tree conflict resolution user queries
		/// <summary>
		/// Pushes a conflict resolution query handler to the stack
		/// </summary>
		/// <param name="handler">The handler</param>
		void PushDefaultConflictHandlerUserQuery(EventHandler<SvnDefaultConfictHandlerUserQueryEventArgs> handler);
		/// <summary>
		/// Pops the opened conflict resolution query hnalder from the handler stack
		/// </summary>
		void PopDefaultConflictHandlerUserQuery();
		#endregion
	}

	/// <summary>
	/// Adds name collision and offline server contact queries; each Pop removes the most recently
	/// pushed handler.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnEventServices7 : ISvnEventServices6
	{
		#region Name collision modification user query
		/// <summary>
		/// Pushes a handler to catch user queries when a name collision occurs while cloning the project structure for modification.
		/// </summary>
		/// <param name="handler">The handler</param>
		void PushNameCollisionUserQueryHandler(EventHandler<SvnNameCollisionUserQueryEventArgs> handler);
		/// <summary>
		/// Pops the highest query handler for name collisions from the stack
		/// </summary>
		void PopNameCollisionUserQueryHandler();
		#endregion
		#region Connection error bypass
		/// <summary>
		/// Pushes a handler to catch user queries about tolerating the case when a server that is required for updating is not reachable. In offline mode, the query won't be raised if the server was failing
		/// after the header mode was switched.
		/// </summary>
		/// <param name="handler">The handler</param>
		void PushContactServerInOfflineModeQueryHandler(EventHandler<SvnContactServerInOfflineModeArgs> handler);
		/// <summary>
		/// Pops the highest query handler from the stack
		/// </summary>
		void PopContactServerInOfflineModeQueryHandler();
		#endregion
	}
	/// <summary>
	/// Adds the query for failed automatic locking; pair each push with a pop.
	/// </summary>
	[ReleasedInterface]
	public interface ISvnEventServices8 : ISvnEventServices7
	{
			#region Automatic locking error handling
			/// <summary>
			/// Pushes a handler to catch user queries if an automatic locking operation failed
			/// </summary>
			/// <param name="handler">The handler.</param>
			void PushAutoLockFailedHandler(EventHandler<SvnAutoLockFailedEventArgs> handler);
			/// <summary>
			/// Pops the highest query handler from the stack
			/// </summary>
			void PopAutoLockFailedHandler();
			#endregion
	}

}
