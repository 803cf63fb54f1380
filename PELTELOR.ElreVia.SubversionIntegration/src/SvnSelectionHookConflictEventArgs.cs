// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>Two selection hooks disagree on a candidate: one requires it, one prevents it.</summary>
    public class SvnSelectionHookConflictEventArgs : EventArgs
    {
        public SvnSelectionHookConflictEventArgs(SvnSelectionVerificationAction action, ISvnObjectId conflictingCandidate, ISvnObjectId objectRequiringSelection, string stRequiringReason, ISvnObjectId objectPreventingSelection, string stPreventingReason)
        {
            Action = action;
            ConflictingCandidate = conflictingCandidate;
            ObjectRequiringSelection = objectRequiringSelection;
            RequiringReason = stRequiringReason;
            ObjectPreventingSelection = objectPreventingSelection;
            PreventingReasion = stPreventingReason;
        }

        public SvnSelectionVerificationAction Action { get; }

        public ISvnObjectId ConflictingCandidate { get; }

        public ISvnObjectId ObjectRequiringSelection { get; }

        public string RequiringReason { get; }

        public ISvnObjectId ObjectPreventingSelection { get; }

        public string PreventingReasion { get; }

        /// <summary>Set by a handler that settled the conflict.</summary>
        public bool Handled { get; set; }
    }
}
