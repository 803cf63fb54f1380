// Stand-in of the host (IDE core) type IExprementVisitor: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A visitor of the language model manager's parse tree: one visit per kind of node (a node's Accept calls the visit of its kind).</summary>
    public interface IExprementVisitor
    {
        void visit(_IAddressExpression addressExpression);
        void visit(_IArrayInitialization arrayInitialization);
        void visit(_IAssignmentExpression assignmentExpression);
        void visit(_IBaseExpression baseExpression);
        void visit(_IBreakPointStatement breakPointStatement);
        void visit(_ICallExpression callExpression);
        void visit(_ICaseLabelStatement caseLabelStatement);
        void visit(_ICaseRangeExpression caseRangeExpression);
        void visit(_ICaseStatement caseStatement);
        void visit(_ICastExpression castExpression);
        void visit(_ICommentStatement commentStatement);
        void visit(_ICompiledPOU compiledPOU);
        void visit(_ICompilerVersionExpression compilerVersionExpression);
        void visit(_ICompoAccessExpression compoAccessExpression);
        void visit(_IContinueStatement continueStatement);
        void visit(_IConversionExpression conversionExpression);
        void visit(_ICopyScopeExpression copyScopeExpression);
        void visit(_IDeRefAccessExpression deRefAccessExpression);
        void visit(_IDefineReference defineReference);
        void visit(_IDefineStatement defineStatement);
        void visit(_IDefinedExpression definedExpression);
        void visit(_IEmptyStatement emptyStatement);
        void visit(_IEnumDeclarationListStatement enumDeclarationListStatement);
        void visit(_IEnumDeclarationStatement enumDeclarationStatement);
        void visit(_IErrorExpression errorExpression);
        void visit(_IErrorStatement errorStatement);
        void visit(_IExitStatement exitStatement);
        void visit(_IExpressionStatement expressionStatement);
        void visit(_IForStatement forStatement);
        void visit(_IGlobalScopeExpression globalScopeExpression);
        void visit(_IHasAttributeExpression hasAttributeExpression);
        void visit(_IHasConstantValueExpression hasConstantValueExpression);
        void visit(_IHasTypeExpression hasTypeExpression);
        void visit(_IHasValueExpression hasValueExpression);
        void visit(_IIfStatement ifStatement);
        void visit(_IIndexAccessExpression indexAccessExpression);
        void visit(_IIsEnumTypeExpression isEnumTypeExpression);
        void visit(_IJumpStatement jumpStatement);
        void visit(_ILabelStatement labelStatement);
        void visit(_ILiteralExpression literalExpression);
        void visit(_IMultipleIndexInitialization multipleIndexInitialization);
        void visit(_INewExpression newExpression);
        void visit(_INullExpression nullExpression);
        void visit(_INullStatement nullStatement);
        void visit(_IOperatorExpression operatorExpression);
        void visit(_IPOUDeclarationStatement pOUDeclarationStatement);
        void visit(_IPouReference pouReference);
        void visit(_IPragmaAssertion pragmaAssertion);
        void visit(_IPragmaIfStatement pragmaIfStatement);
        void visit(_IPragmaOperatorExpression pragmaOperatorExpression);
        void visit(_IPragmaStatement pragmaStatement);
        void visit(_IQualifiedNameExpression qualifiedNameExpression);
        void visit(_IRepeatStatement repeatStatement);
        void visit(_IResourceReference resourceReference);
        void visit(_IReturnStatement returnStatement);
        void visit(_ISequenceStatement sequenceStatement);
        void visit(_IStructureInitialization structureInitialization);
        void visit(_ISystemScopeExpression systemScopeExpression);
        void visit(_ITaskReference taskReference);
        void visit(_IThisExpression thisExpression);
        void visit(_ITryCatchStatement tryCatchStatement);
        void visit(_ITypeDeclarationStatement typeDeclarationStatement);
        void visit(_ITypeExpression typeExpression);
        void visit(_ITypeReference typeReference);
        void visit(_IVariableDeclarationListStatement variableDeclarationListStatement);
        void visit(_IVariableDeclarationStatement variableDeclarationStatement);
        void visit(_IVariableExpression variableExpression);
        void visit(_IVariableReference variableReference);
        void visit(_IWhileStatement whileStatement);
        void visit(_IXRefExpression xRefExpression);
    }
}
