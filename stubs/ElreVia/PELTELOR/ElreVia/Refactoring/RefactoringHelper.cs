// Stand-in of the host (IDE core) type RefactoringHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>Refactoring of an object through its embedded objects (e.g. its declaration).</summary>
    public static class RefactoringHelper
    {
        /// <summary>Whether one of the embedded objects supports the operation.</summary>
        public static bool CheckRefactoringSupportForEmbeddedObjects(Type operation, IEmbeddedObject[] embeddedObjects)
        {
            if (embeddedObjects == null)
                return false;
            foreach (IEmbeddedObject embedded in embeddedObjects)
            {
                if (embedded is ISupportRefactoring support && support.Supports(operation))
                    return true;
            }
            return false;
        }

        /// <summary>Lets each embedded object that supports refactoring perform it; true when one of them changed.</summary>
        public static bool PerformRefactoringForEmbeddedObjects(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, IEmbeddedObject[] embeddedObjects)
        {
            bool bChanged = false;
            if (embeddedObjects == null)
                return false;
            foreach (IEmbeddedObject embedded in embeddedObjects)
            {
                if (embedded is ISupportRefactoring support)
                    bChanged |= support.Perform(refactoringEvent, crossReferences);
            }
            return bChanged;
        }
    }
}
