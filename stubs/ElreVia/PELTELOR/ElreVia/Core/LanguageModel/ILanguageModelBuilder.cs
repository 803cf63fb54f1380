// Stand-in of the host (IDE core) type ILanguageModelBuilder: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Creates the nodes of a structured language model.</summary>
    public interface ILanguageModelBuilder
    {
        IVariableExpression CreateVariableExpression(IExprementPosition position, string stName);

        ILiteralExpression CreateLiteralExpression(IExprementPosition position, ulong ulValue, TypeClass typeClass);

        IAssignmentExpression CreateAssignmentExpression(IExprementPosition position, IExpression left, IExpression right);

        IStructureInitialization CreateStructureInitialisation(IExprementPosition position, List<IAssignmentExpression> assignments);

        /// <summary>Parses an expression written in structured text.</summary>
        IExpression ParseExpression(string stExpression);
    }
}
