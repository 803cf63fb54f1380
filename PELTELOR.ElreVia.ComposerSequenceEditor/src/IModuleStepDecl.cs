// Written for this build: part of 004's own code that was not shipped (what a module declares for the sequence editor).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// What the mse.Sequence section of a module declares: the kind of step (branch, parallel, step or the root of a
    /// sequence), what its cell shows, the colours of the lines after it and its variables watched online.
    /// </summary>
    public interface IModuleStepDecl : IExtensionDecl
    {
        bool IsBranch { get; }

        bool IsParallel { get; }

        bool IsStep { get; }

        bool IsRoot { get; }

        IList<string> VisibleParams { get; }

        IList<string> VisibleRefs { get; }

        IList<string> VisibleIOs { get; }

        IList<string> VisibleJumpRefs { get; }

        IList<string> AConnectionColor { get; }

        IList<string> BConnectionColor { get; }

        string OnlineActiveExpr { get; }

        string OnlineBreakpointExpr { get; }

        string OnlineBreakpointActiveExpr { get; }

        IList<string> OnlineWatchVariables { get; }
    }
}
