// Stand-in of the host (IDE core) type IExprementVisitorNoTraversion: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>
    /// A visitor that does not walk the tree itself: the standard traversal
    /// (<see cref="IPreCompileUtilities6.DoStandardTreeTraversal"/>) calls its visit of each node it reaches, the
    /// statements before their parts, a variable and a component access also with how it is accessed.
    /// </summary>
    public interface IExprementVisitorNoTraversion
    {
        IStandardTraverser Traverser { get; set; }

        void visit(ICompiledPOU cpou);
        void visit(ISequenceStatement seq);
        void visit(IExpressionStatement expstat);
        void visit(IIfStatement ifst);
        void visit(ICaseStatement casest);
        void visit(ICaseLabelStatement caselabel);
        void visit(IForStatement forloop);
        void visit(IWhileStatement whilst);
        void visit(IRepeatStatement repeat);
        void visit(IExitStatement exit);
        void visit(IContinueStatement cont);
        void visit(IReturnStatement returnst);
        void visit(IJumpStatement gotost);
        void visit(ILabelStatement label);
        void visit(IEmptyStatement empty);
        void visit(ICommentStatement comment);
        void visit(IPragmaStatement pragma);
        void visit(IBreakPointStatement bpstate);
        void visit(IPragmaIfStatement pifst);
        void visit(IDefineStatement defstate);
        void visit(IPragmaAssertion assertion);
        void visit(IEnumDeclarationListStatement eds);
        void visit(IEnumDeclarationStatement eds);
        void visit(ITypeDeclarationStatement tds);
        void visit(IVariableDeclarationListStatement vdls);
        void visit(IVariableDeclarationStatement vds);
        void visit(IPOUDeclarationStatement pds);
        void visit(IAssignmentExpression assign);
        void visit(ICallExpression call);
        void visit(IOperatorExpression op);
        void visit(IConversionExpression conv);
        void visit(ICastExpression cast);
        void visit(IThisExpression thisexp);
        void visit(IBaseExpression baseexp);
        void visit(ILiteralExpression literal);
        void visit(IAddressExpression address);
        void visit(IVariableExpression variable);
        void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope);
        void visit(IIndexAccessExpression indexaccess);
        void visit(ICompoAccessExpression compo);
        void visit(ICompoAccessExpression compo, AccessFlag access, IPrecompileScope5 scope);
        void visit(IDeRefAccessExpression deref);
        void visit(IGlobalScopeExpression globexp);
        void visit(ISystemScopeExpression systemscope);
        void visit(ICaseRangeExpression caserange);
        void visit(INullExpression nullexp);
        void visit(IErrorExpression errorexp);
        void visit(IDefineReference defref);
        void visit(IVariableReference varref);
        void visit(ITypeReference typeref);
        void visit(IPouReference pouref);
        void visit(IDefinedExpression defexp);
        void visit(IPragmaOperatorExpression popexp);
        void visit(IHasTypeExpression hastype);
        void visit(IHasAttributeExpression hasattribute);
        void visit(IHasValueExpression hasvalue);
        void visit(IHasConstantValueExpression hasvalue);
        void visit(IIsEnumTypeExpression isenumtype);
        void visit(INewExpression newexp);
        void visit(ITypeExpression typeexp);
        void visit(IQualifiedNameExpression qne);
        void visit(ICompilerVersionExpression compversion);
    }
}
