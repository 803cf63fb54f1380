// Stand-in of the host (IDE core) type ILanguageModelBuilder5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder5 : ILanguageModelBuilder3
    {
        /// <summary>An empty language model of the application, owned by <paramref name="ownerGuid"/>, for the object.</summary>
        ILanguageModel CreateLanguageModel(Guid applicationGuid, Guid ownerGuid, Guid objectGuid, string stName);

        /// <summary>Parses a declaration part (attributes, header, variable blocks).</summary>
        ISequenceStatement ParseInterfaceSnippet(string stCode, bool bWithPositions);

        /// <summary>Parses structured text statements.</summary>
        ISequenceStatement2 ParseSTSnippet(string stCode, bool bWithPositions);

        /// <summary>The position of the nodes made for an element (its position id).</summary>
        ICompoAccessExpression CreateCompoAccessExpression(IExprementPosition position, IExpression left, IVariableExpression2 right);

        IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, IExpression operand);

        IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, List<IExpression> operands);

        IConversionExpression CreateConversionExpression(IExprementPosition position, TypeClass fromType, TypeClass toType, IExpression expression);

        IPragmaStatement CreatePragmaAttributeStatement(IExprementPosition position, string stAttributeName, string stAttributeValue);

        IExpressionStatement CreateExpressionStatement(IExpression expression);

        ILabelStatement CreateLabelStatement(IExprementPosition position, string stLabel);

        IIfStatement CreateIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock);

        IIfStatement CreateIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock, ISequenceStatement2 elseBlock);

        ICallExpression2 CreateCallExpression(IExprementPosition position, IExpression callee, IExpression instance, IExpression target, List<IAssignmentExpression> inputAssignments, List<IAssignmentExpression> outputAssignments);

        ICallExpression2 CreateNonFormalCallExpression(IExprementPosition position, IExpression callee, IExpression instance, IExpression target, IList<IExpression> inputs, IList<IAssignmentExpression> outputAssignments);

        IVariableReference CreateVariableReference(IExprementPosition position, IExpression variable);

        IHasTypeExpression CreateHasTypeExpression(IExprementPosition position, IVariableReference variable, ICompiledType type);

        /// <summary>A pragma that reports the error when the condition does not hold at compile time.</summary>
        IStatement CreatePragmaAssertion(IExprementPosition position, IExpression condition, string stError);

        IReturnStatement CreateReturnStatement(IExprementPosition position, IExpression condition);

        IJumpStatement CreateJumpStatement(IExprementPosition position, IExpression condition, string stLabel);

        IBaseExpression CreateSuperExpression(IExprementPosition position);

        IThisExpression CreateThisExpression(IExprementPosition position);

        // Members 039 uses (added for this build; the interface has no implementer in the repository).
        ISequenceStatement2 CreateSequenceStatement(IExprementPosition position, List<IStatement> statements);

        ISequenceStatement2 CreateSequenceStatementEx(IExprementPosition position, IEnumerable<IStatement> statements);

        IPragmaStatement CreatePragmaAttributeStatement(IExprementPosition position, string stAttributeName);

        IPOUDeclarationStatement CreatePOUDeclarationStatement(IExprementPosition position, Operator kind, string stName, IType returnType, List<IVariableDeclarationListStatement> declarations);
    }
}
