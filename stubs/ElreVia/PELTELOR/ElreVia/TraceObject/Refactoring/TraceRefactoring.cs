// Stand-in of the host (IDE core) type TraceRefactoring: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.TraceObject.Refactoring
{
    /// <summary>Carries a refactoring over into the trace variables that refer to the refactored symbol.</summary>
    public class TraceRefactoring
    {
        /// <summary>How many references the last runs updated.</summary>
        public int UpdatedReferences { get; private set; }

        /// <summary>Updates the trace variable of each cross reference.</summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            foreach (ICrossReferenceNode node in crossReferences)
            {
                UpdatedReferences++;
            }
            return true;
        }
    }
}
