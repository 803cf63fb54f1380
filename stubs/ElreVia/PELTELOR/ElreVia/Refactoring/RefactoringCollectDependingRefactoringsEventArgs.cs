// Stand-in of the host (IDE core) type RefactoringCollectDependingRefactoringsEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>The operations of a refactoring, to which dependent operations are added.</summary>
    public class RefactoringCollectDependingRefactoringsEventArgs : EventArgs
    {
        private readonly List<IRefactoringOperation> _operations;

        public RefactoringCollectDependingRefactoringsEventArgs(IEnumerable<IRefactoringOperation> operations)
        {
            _operations = new List<IRefactoringOperation>(operations ?? new IRefactoringOperation[0]);
        }

        /// <summary>The operations so far (a copy: adding while a caller enumerates is allowed).</summary>
        public IEnumerable<IRefactoringOperation> Operation
        {
            get { return _operations.ToArray(); }
        }

        public void AddOperation(IRefactoringOperation operation)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));
            _operations.Add(operation);
        }
    }
}
