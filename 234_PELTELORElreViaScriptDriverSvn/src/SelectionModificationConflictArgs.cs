/*
 * Exposes a selection hook conflict to scripts: the action, the conflicting candidate, the object
 * and reason requiring its selection, and the object and reason preventing it. A script can mark
 * the conflict handled. Object properties call Common.CreateObject on every read, so nothing is
 * cached.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    internal class SelectionModificationConflictArgs : ISelectionModificationConflictArgs
    {
        public SelectionModificationConflictArgs( SvnSelectionHookConflictEventArgs args )
        {
            _args = args;
        }

        public SvnSelectionVerificationAction action
        {
            get { return _args.Action; }
        }


        public Object conflicting_candidate
        {
            get { return Common.CreateObject( _args.ConflictingCandidate ); }
        }


        public String reason_for_selection
        {
            get { return _args.RequiringReason; }
        }

        public Object object_causing_selection
        {
            get { return Common.CreateObject( _args.ObjectRequiringSelection ); }
        }
        
        public String reason_for_deselection
        {
            get { return _args.PreventingReasion; }
        }
        
        public Object object_causing_deselection
        {
            get { return Common.CreateObject( _args.ObjectPreventingSelection ); }
        }

        /// <summary>
        /// The setter writes straight through to the wrapped event args, so whoever raised the
        /// event sees the script's value.
        /// </summary>
        public bool handled
        {
            get { return _args.Handled; }
            set { _args.Handled = value; }
        }

        private readonly SvnSelectionHookConflictEventArgs _args;
    }
}
