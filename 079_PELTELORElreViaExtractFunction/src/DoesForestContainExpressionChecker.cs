/*
 * Collects, by object identity, every expression node reached when the platform's standard tree
 * traversal walks a given forest of exprements, so callers can later ask whether a particular
 * expression object belongs to that forest. The constructor does the whole walk: for each root it
 * calls DoStandardTreeTraversal with itself as the visitor. Each expression visit method adds its
 * node to one shared hash set. Statement visits record nothing, except that the FOR visit starts
 * extra traversals of the loop's condition and counter. After construction the set no longer
 * changes, and ContainsExpression is a plain membership test on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using static PELTELOR.ElreVia.Core.LanguageModel.AccessFlag;
using static PELTELOR.ElreVia.LanguageModelUtilities.ParameterDirectionFlags;
using static PELTELOR.ElreVia.Core.LanguageModel.VarFlag;

namespace PELTELOR.ElreVia.ExtractFunction
{
    /// <summary>
    /// This Class has the foundation to visit all expressions of a compiled POU.
    /// If also interested in the visit methods for all statements:
    /// You may declare an Class that implents IExprementVisitorNoTraversion, and call PreCompileUtils.DoStandardTreeTraversal 
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.Core.LanguageModel.IExprVisitor" />
    public class DoesForestContainExpressionChecker : IExprementVisitorNoTraversion
    {
        private readonly ISignature4 LocalSign;
        private readonly IPreCompileContext9 PreCom;

        /// <summary>
        /// Uses reference equality, so two separately built expressions with the same text or
        /// structure count as different, and only the exact node objects seen during traversal
        /// match in ContainsExpression. Adding a node that is already present changes nothing, so a
        /// node reached twice is stored once.
        /// </summary>
        private readonly LHashSet<IExpression> ExpressionsInForest = new LHashSet<IExpression>(ReferenceEqualityComparer<IExpression>.Instance);

        public IStandardTraverser Traverser { get; set; }

        /// <summary>
        /// An empty forest leaves the set empty, so every later ContainsExpression call returns
        /// false.
        /// </summary>
        public DoesForestContainExpressionChecker(IEnumerable<IExprement> forest, ISignature localSign, IPreCompileContext preCom)
        {
            // Both fields are assigned before the loop because Traverse passes them to
            // DoStandardTreeTraversal. A signature or context that does not implement the derived
            // interface makes the cast throw an InvalidCastException before anything is recorded.
            LocalSign = (ISignature4)localSign;
            PreCom = (IPreCompileContext9)preCom;

            foreach (IExprement e in forest)   
            {
                this.Traverse(e);
            }
        }

        /// <summary>
        /// True only if this exact object was recorded during construction.
        /// </summary>
        public bool ContainsExpression(IExpression expression)
        {
            return ExpressionsInForest.Contains(expression);
        }

        /// <summary>
        /// Records the node in the identity set and tests nothing; the lookup happens later in
        /// ContainsExpression.
        /// </summary>
        private void CheckExpression(IExpression tocheck)
        {
            ExpressionsInForest.Add(tocheck);
        }

        /// <summary>
        /// Hands this visitor, together with the stored signature and precompile context, to the
        /// standard traversal, which calls back into the visit methods below.
        /// </summary>
        private void Traverse(IExprement expr)
        {
            ((IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils).DoStandardTreeTraversal(this, LocalSign, PreCom, expr);
        }

        /// <summary>
        /// Each expression visit, whatever the node kind, does the same single thing: it adds the
        /// node to the identity set.
        /// </summary>
        public void visit(IOperatorExpression op)
        {
            CheckExpression(op);
        }

        public void visit(ICastExpression cast)
        {
            CheckExpression(cast);
        }

        public void visit(IBaseExpression baseexp)
        {
            CheckExpression(baseexp);
        }

        public void visit(IAddressExpression address)
        {
            CheckExpression(address);
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
            CheckExpression(indexaccess);
        }

        public void visit(IDeRefAccessExpression deref)
        {
            CheckExpression(deref);
        }

        public void visit(ISystemScopeExpression systemscope)
        {
            CheckExpression(systemscope);
        }

        public void visit(ICaseRangeExpression caserange)
        {
            CheckExpression(caserange);
        }

        public void visit(INullExpression errorexp)
        {
            CheckExpression(errorexp);
        }

        public void visit(IDefineReference defref)
        {
            CheckExpression(defref);
        }

        public void visit(ITypeReference typeref)
        {
            CheckExpression(typeref);
        }

        public void visit(IDefinedExpression defexp)
        {
            CheckExpression(defexp);
        }

        public void visit(IIsEnumTypeExpression isenumtype)
        {
            CheckExpression(isenumtype);
        }

        public void visit(IHasValueExpression hasvalue)
        {
            CheckExpression(hasvalue);
        }

        public void visit(IVariableExpression variable)
        {
            CheckExpression(variable);
        }

        public void visit(ICompoAccessExpression compo)
        {
            CheckExpression(compo);
        }

        public void visit(INewExpression newexp)
        {
            CheckExpression(newexp);
        }

        public void visit(ITypeExpression newexp)
        {
            CheckExpression(newexp);
        }

        public void visit(IHasConstantValueExpression hasvalue)
        {
            CheckExpression(hasvalue);
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
            CheckExpression(hasattribute);
        }

        public void visit(IHasTypeExpression hastype)
        {
            CheckExpression(hastype);
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
            CheckExpression(popexp);
        }

        public void visit(IPouReference pouref)
        {
            CheckExpression(pouref);
        }

        public void visit(IVariableReference varref)
        {
            CheckExpression(varref);
        }

        public void visit(IQualifiedNameExpression qne)
        {
            CheckExpression(qne);
        }

        public void visit(IErrorExpression errorexp)
        {
            CheckExpression(errorexp);
        }

        public void visit(IGlobalScopeExpression globexp)
        {
            CheckExpression(globexp);
        }

        public void visit(ILiteralExpression literal)
        {
            CheckExpression(literal);
        }
        public void visit(IThisExpression thisexp)
        {
            CheckExpression(thisexp);
        }

        public void visit(IConversionExpression conv)
        {
            CheckExpression(conv);
        }
        public void visit(ICallExpression call)
        {
            CheckExpression(call);

        }
        public void visit(IAssignmentExpression assign)
        {
            CheckExpression(assign);
        }



        /// <summary>
        /// Runs two further standard traversals, on the loop's condition and on its counter, so
        /// that their expressions land in the set too. If the main traversal already reached them,
        /// the repeated adds change nothing.
        /// </summary>
        public void visit(IForStatement forloop)
        {
            Traverse(forloop.Condition);
            Traverse(forloop.Counter);
        }


        /// <summary>
        /// The overloads that also receive an access flag and a scope ignore both and record the
        /// node the same way. A variable or component access is therefore captured whichever
        /// overload is invoked.
        /// </summary>
        public void visit(ICompoAccessExpression compo, AccessFlag access, IPrecompileScope5 scope)
        {
            CheckExpression(compo);
        }


        public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
        {
            CheckExpression(variable);
        }

        /// <summary>
        /// This and the statement visits below add nothing to the set; only the expression visits
        /// above record nodes.
        /// </summary>
        public void visit(IWhileStatement whilst)
        {
            
        }

        public void visit(ICompiledPOU cpou)
        {
        }

        public void visit(IContinueStatement cont)
        {
        }

        public void visit(IPragmaStatement pragma)
        {
        }

        public void visit(ILabelStatement label)
        {
        }

        public void visit(IReturnStatement returnst)
        {
        }

        public void visit(ICaseLabelStatement caselabel)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        public void visit(IEnumDeclarationListStatement eds)
        {
        }

        public void visit(ITypeDeclarationStatement tds)
        {
        }

        public void visit(IVariableDeclarationListStatement vdls)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        {
        }

        public void visit(ICompilerVersionExpression compversion)
        {
        }

        public void visit(IVariableDeclarationStatement vds)
        {
        }

        public void visit(IPOUDeclarationStatement pds)
        {
        }

        public void visit(IEnumDeclarationStatement eds)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(IPragmaAssertion assertion)
        {
        }

        public void visit(IRepeatStatement repeat)
        {
        }

        public void visit(IExitStatement exit)
        {
        }

        public void visit(ISequenceStatement seq)
        {
        }

        public void visit(IIfStatement ifst)
        {
        }

        public void visit(IJumpStatement gotost)
        {
        }

        public void visit(ICommentStatement comment)
        {
        }

        public void visit(IExpressionStatement expstat)
        {
        }

        public void visit(ICaseStatement casest)
        {
        }
    }
}
