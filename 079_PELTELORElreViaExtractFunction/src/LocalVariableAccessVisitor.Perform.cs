// Written for this build: the walk of a POU's parse tree that the variable access visitor's callers start (its Perform was not shipped).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.ExtractFunction
{
    public partial class LocalVariableAccessVisitor
    {
        /// <summary>
        /// The accesses of the POU's own variables in the tree (see <see cref="visit"/>): the tree is walked by the
        /// standard traversal of the precompile utilities, which hands each variable with how it is accessed.
        /// </summary>
        public static IEnumerable<Access> Perform(ISignature signature, IExprement tree, IPreCompileContext preCom)
        {
            var visitor = new LocalVariableAccessVisitor((ISignature6)signature);
            var utilities = (IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils;
            utilities.DoStandardTreeTraversal(new VariableAccesses(visitor), (ISignature4)signature, (IPreCompileContext9)preCom, tree);
            return visitor.Accesses;
        }

        /// <summary>Hands the variables the traversal meets, with their access, to the visitor; every other node is passed by.</summary>
        sealed class VariableAccesses : IExprementVisitorNoTraversion
        {
            readonly LocalVariableAccessVisitor _visitor;

            public VariableAccesses(LocalVariableAccessVisitor visitor)
            {
                _visitor = visitor;
            }

            public IStandardTraverser Traverser { get; set; }

            public void visit(ICompiledPOU cpou) { }
            public void visit(ISequenceStatement seq) { }
            public void visit(IExpressionStatement expstat) { }
            public void visit(IIfStatement ifst) { }
            public void visit(ICaseStatement casest) { }
            public void visit(ICaseLabelStatement caselabel) { }
            public void visit(IForStatement forloop) { }
            public void visit(IWhileStatement whilst) { }
            public void visit(IRepeatStatement repeat) { }
            public void visit(IExitStatement exit) { }
            public void visit(IContinueStatement cont) { }
            public void visit(IReturnStatement returnst) { }
            public void visit(IJumpStatement gotost) { }
            public void visit(ILabelStatement label) { }
            public void visit(IEmptyStatement empty) { }
            public void visit(ICommentStatement comment) { }
            public void visit(IPragmaStatement pragma) { }
            public void visit(IBreakPointStatement bpstate) { }
            public void visit(IPragmaIfStatement pifst) { }
            public void visit(IDefineStatement defstate) { }
            public void visit(IPragmaAssertion assertion) { }
            public void visit(IEnumDeclarationListStatement eds) { }
            public void visit(IEnumDeclarationStatement eds) { }
            public void visit(ITypeDeclarationStatement tds) { }
            public void visit(IVariableDeclarationListStatement vdls) { }
            public void visit(IVariableDeclarationStatement vds) { }
            public void visit(IPOUDeclarationStatement pds) { }
            public void visit(IAssignmentExpression assign) { }
            public void visit(ICallExpression call) { }
            public void visit(IOperatorExpression op) { }
            public void visit(IConversionExpression conv) { }
            public void visit(ICastExpression cast) { }
            public void visit(IThisExpression thisexp) { }
            public void visit(IBaseExpression baseexp) { }
            public void visit(ILiteralExpression literal) { }
            public void visit(IAddressExpression address) { }
            public void visit(IVariableExpression variable) { }
            public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope) => _visitor.visit(variable, access, scope);
            public void visit(IIndexAccessExpression indexaccess) { }
            public void visit(ICompoAccessExpression compo) { }
            public void visit(ICompoAccessExpression compo, AccessFlag access, IPrecompileScope5 scope) { }
            public void visit(IDeRefAccessExpression deref) { }
            public void visit(IGlobalScopeExpression globexp) { }
            public void visit(ISystemScopeExpression systemscope) { }
            public void visit(ICaseRangeExpression caserange) { }
            public void visit(INullExpression nullexp) { }
            public void visit(IErrorExpression errorexp) { }
            public void visit(IDefineReference defref) { }
            public void visit(IVariableReference varref) { }
            public void visit(ITypeReference typeref) { }
            public void visit(IPouReference pouref) { }
            public void visit(IDefinedExpression defexp) { }
            public void visit(IPragmaOperatorExpression popexp) { }
            public void visit(IHasTypeExpression hastype) { }
            public void visit(IHasAttributeExpression hasattribute) { }
            public void visit(IHasValueExpression hasvalue) { }
            public void visit(IHasConstantValueExpression hasvalue) { }
            public void visit(IIsEnumTypeExpression isenumtype) { }
            public void visit(INewExpression newexp) { }
            public void visit(ITypeExpression typeexp) { }
            public void visit(IQualifiedNameExpression qne) { }
            public void visit(ICompilerVersionExpression compversion) { }
        }
    }
}
