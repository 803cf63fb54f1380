// Stand-in of the host (IDE core) type ISupportRefactoring: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>An object (or embedded object) that takes part in refactorings.</summary>
    public interface ISupportRefactoring
    {
        /// <summary>Whether the object can take part in the refactoring operation (its operation interface type).</summary>
        bool Supports(Type operation);

        /// <summary>Carries out the refactoring on the object's cross references; true when the object changed.</summary>
        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.LanguageModelUtilities.ICrossRefCollection crossReferences);
    }
}
