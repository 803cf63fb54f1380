// Stand-in of the host (IDE core) type IRefactoringAddVariableOperation: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringAddVariableOperation : IRefactoringOperation
    {
        /// <summary>The name of the new variable.</summary>
        string Name { get; }

        /// <summary>The declaration of the new variable.</summary>
        PELTELOR.ElreVia.VarDeclObject.IVarDeclaration VariableDeclaration { get; }

        /// <summary>The value calls get for the new parameter.</summary>
        string DefaultParameterValue { get; }

        /// <summary>How calls of the POU take the new parameter.</summary>
        AddCallParameterMode CallParameterMode { get; }

        /// <summary>Where in the declaration the variable goes.</summary>
        int VariablePosition { get; }
    }
}
