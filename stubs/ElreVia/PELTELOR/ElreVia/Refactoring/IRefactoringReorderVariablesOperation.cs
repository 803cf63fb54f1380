// Stand-in of the host (IDE core) type IRefactoringReorderVariablesOperation: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringReorderVariablesOperation : IRefactoringOperation
    {
        /// <summary>The variables in their new order.</summary>
        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.LanguageModel.IVariable> NewOrder { get; }
    }
}
