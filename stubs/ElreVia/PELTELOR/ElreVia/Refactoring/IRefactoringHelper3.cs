// Stand-in of the host (IDE core) type IRefactoringHelper3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringHelper3 : IRefactoringHelper2
    {
        /// <summary>Whether the helper changes plain text for operations of that type.</summary>
        bool SupportsStandardOperationForText(System.Type operationType);

        /// <summary>Applies the collection's operations to the text document; true when it changed.</summary>
        bool PerformStandardOperationForTextDocument(object context, PELTELOR.ElreVia.LanguageModelUtilities.ICrossRefCollection crossReferences, System.Guid objectGuid, PELTELOR.ElreVia.TextDocument.ITextDocument textDocument);
    }
}
