// Stand-in of the host (IDE core) type RefactoringExecutionPerformerEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>The refactoring a performer carries out. (Members are added as parts need them.)</summary>
    public class RefactoringExecutionPerformerEventArgs : EventArgs
    {
    }
}
