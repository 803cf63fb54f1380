// Stand-in of the host's Subversion integration plug-in (type SvnEventServices): a plain replacement so the parts compile and run; not the real plug-in.
using System;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>The events of the integration. The local repositories ask for no credentials and no selection hooks are registered, so none of them is raised.</summary>
    public class SvnEventServices : ISvnEventServices8
    {
        static NotSupportedException NotInStandIn() => new NotSupportedException("The stand-in Subversion integration has no such operation.");
    

        #region Members no part calls (the stand-in has no such operation)

        event global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnConcistencyCheckArgs> global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.ConsistencyChecking { add { } remove { } }
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopAuthenticationHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopCommitOrphanedChildHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopCommitRecursionConflictHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopProjectAlreadyExistsHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopRevertOrphanedChildHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopRevertRecursionConflictHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopRollbackRequiredHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopSelectionCrossesExternalHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PopSelectionHookConflictHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushAuthenticationHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnAuthenticationEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushCommitOrphanedChildHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnSelectionOrphanedChildEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushCommitRecursionConflictHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnSelectionRecursionConflictEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushProjectAlreadyExistsHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnProjectAlreadyExistsEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushRevertOrphanedChildHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnSelectionOrphanedChildEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushRevertRecursionConflictHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnSelectionRecursionConflictEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushRollbackRequiredHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnRollbackRequiredEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushSelectionCrossesExternalHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnSelectionCrossesExternalEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.PushSelectionHookConflictHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnSelectionHookConflictEventArgs> handler) => throw NotInStandIn();
        event global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnStatusChangedEventArgs> global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices.StatusChanged { add { } remove { } }
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices2.PopWorkingCopyUpgradeNeededHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices2.PushWorkingCopyUpgradeNeededHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnWorkingCopyUpgradeNeededEventArgs> handler) => throw NotInStandIn();
        event global::System.EventHandler<global::System.EventArgs> global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices3.RemoteCacheClearing { add { } remove { } }
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices4.PopArchiverMessageHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices4.PopArchiverPromptHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices4.PushArchiverMessageHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnArchiverEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices4.PushArchiverPromptHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnArchiverPromptEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices5.PopConflictResolutionQueryHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices5.PushConflictResolutionQueryHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnConflictResolutionQueryEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices6.PopDefaultConflictHandlerUserQuery() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices6.PushDefaultConflictHandlerUserQuery(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnDefaultConfictHandlerUserQueryEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices7.PopContactServerInOfflineModeQueryHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices7.PopNameCollisionUserQueryHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices7.PushContactServerInOfflineModeQueryHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnContactServerInOfflineModeArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices7.PushNameCollisionUserQueryHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnNameCollisionUserQueryEventArgs> handler) => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices8.PopAutoLockFailedHandler() => throw NotInStandIn();
        void global::PELTELOR.ElreVia.SubversionIntegration.ISvnEventServices8.PushAutoLockFailedHandler(global::System.EventHandler<global::PELTELOR.ElreVia.SubversionIntegration.SvnAutoLockFailedEventArgs> handler) => throw NotInStandIn();

        #endregion
    }
}
