// Stand-in of the host (IDE core) type RefactoringExecutionPerformerEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>The refactoring a performer carries out. (Members are added as parts need them.)</summary>
    public class RefactoringExecutionPerformerEventArgs : EventArgs
    {
        public RefactoringExecutionPerformerEventArgs()
            : this(new IRefactoringOperation[0])
        {
        }

        public RefactoringExecutionPerformerEventArgs(IRefactoringOperation[] operations)
        {
            Operation = operations ?? new IRefactoringOperation[0];
        }

        /// <summary>The operations of the refactoring.</summary>
        public IRefactoringOperation[] Operation { get; }
    }
}
