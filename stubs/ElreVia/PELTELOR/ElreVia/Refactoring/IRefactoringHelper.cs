// Stand-in of the host (IDE core) type IRefactoringHelper: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringHelper
    {
        /// <summary>A collection of the nodes, each with the operation the function gives for it.</summary>
        PELTELOR.ElreVia.LanguageModelUtilities.ICrossRefCollection CreateCrossRefCollection(System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> nodes, System.Func<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode, IRefactoringOperation> operationFor);

        /// <summary>Whether one of the embedded objects supports the operation.</summary>
        bool CheckRefactoringSupportForEmbeddedObjects(System.Type operation, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] embeddedObjects);

        /// <summary>Lets each embedded object that supports refactoring perform it; true when one changed.</summary>
        bool PerformRefactoringForEmbeddedObjects(RefactoringExecutionPerformerEventArgs refactoringEvent, PELTELOR.ElreVia.LanguageModelUtilities.ICrossRefCollection crossReferences, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] embeddedObjects);
    }
}
