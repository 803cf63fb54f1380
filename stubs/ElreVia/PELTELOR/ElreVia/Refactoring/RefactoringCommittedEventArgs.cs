// Stand-in of the host (IDE core) type RefactoringCommittedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>A refactoring was committed: the cross references it changed.</summary>
    public class RefactoringCommittedEventArgs : EventArgs
    {
        public RefactoringCommittedEventArgs(IEnumerable<ICrossReferenceNode> crossReferences)
        {
            CrossReferences = crossReferences ?? new ICrossReferenceNode[0];
        }

        public IEnumerable<ICrossReferenceNode> CrossReferences { get; private set; }
    }
}
