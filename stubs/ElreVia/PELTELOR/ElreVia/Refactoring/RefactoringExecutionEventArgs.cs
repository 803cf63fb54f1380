// Stand-in of the host (IDE core) type RefactoringExecutionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>A refactoring was performed in its destination project; handlers may mark objects that failed.</summary>
    public class RefactoringExecutionEventArgs : EventArgs
    {
        public RefactoringExecutionEventArgs(int nDestinationProject)
        {
            DestinationProject = nDestinationProject;
        }

        /// <summary>The handle of the project the refactoring was done in.</summary>
        public int DestinationProject { get; }

        /// <summary>The objects marked as failed, with why.</summary>
        public System.Collections.Generic.Dictionary<Guid, Exception> Failures { get; } = new System.Collections.Generic.Dictionary<Guid, Exception>();

        public void MarkAsFailure(Guid objectGuid, Exception exception)
        {
            Failures[objectGuid] = exception;
        }
    }
}
