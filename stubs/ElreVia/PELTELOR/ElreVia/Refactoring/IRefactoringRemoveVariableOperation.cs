// Stand-in of the host (IDE core) type IRefactoringRemoveVariableOperation: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRemoveVariableOperation : IRefactoringOperation
    {
        /// <summary>The name of the variable removed.</summary>
        string Name { get; }

        /// <summary>The variable removed.</summary>
        PELTELOR.ElreVia.Core.LanguageModel.IVariable Variable { get; }
    }
}
