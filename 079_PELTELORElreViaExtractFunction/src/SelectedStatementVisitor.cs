/*
 * Finds which statements of a POU body fall inside a text selection. The constructor maps the
 * selection to source offsets and keeps only the scanned tokens that overlap it.
 * GetSelectedStatements then walks the statement tree, and each visited statement claims the
 * remaining selected tokens within its own range. A statement that claims at least one token
 * widens the union range to cover itself and, if it is an executable kind, joins the result list.
 * Compound statements visit their bodies first and then themselves, so a statement whose own
 * tokens, such as its keywords, are selected replaces its already collected children.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ExtractFunction
{
    /// <summary>
    /// This Class has the foundation to visit all statements of a compiled POU.
    /// If also interested in the visit methods for all statements:
    /// You may declare an Class that implents IExprementVisitorNoTraversion, and call PreCompileUtils.DoStandardTreeTraversal 
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.Core.LanguageModel.IExprVisitor" />
    public class SelectedStatementVisitor : IExprVisitor
    {
        private IPositionOffsetMapping _positionOffsetMap;
        /// <summary>
        /// Starts as the selection and grows to cover every statement that claimed a selected
        /// token, so the reported range can be wider than what was selected.
        /// </summary>
        private SourceRange _unionRange;
        private OffsetSourceRange _sourceOffsets;

        /// <summary>
        /// Holds selected tokens not yet claimed; GenericVisit removes them, so each token counts
        /// only for the first visited statement whose range overlaps it.
        /// </summary>
        private List<OffsetSourceRange> _tokenList = new List<OffsetSourceRange>();
        /// <summary>
        /// Holds collected statements in visit order; the compound visits trim it back from their
        /// start index.
        /// </summary>
        private List<IStatement> _statementList = new List<IStatement>();

        private SelectedStatementVisitor(IPositionOffsetMapping mapping, SourceRange sourceRange, string source)
        {
            // Value throws if the selection cannot be mapped to offsets, so a mappable range is a
            // precondition.
            _sourceOffsets = Helper.GetOffsets(mapping, sourceRange).Value;
            _unionRange = sourceRange;
            _positionOffsetMap = mapping;

            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(source, true, false, true, false);

            IToken t;
            // Keeps only tokens that overlap the selection: with the selection at offsets 10..20,
            // a token at 18..25 stays while one at 0..5 is dropped.
            while (TokenType.EndOfText != scanner.GetNext(out t))
            {
                var tmptok = new OffsetSourceRange(t.PositionOffset, t.PositionOffset + t.Length);
                if (tmptok.Overlaps(_sourceOffsets))
                    _tokenList.Add(tmptok);
            }
        }

        public static IExtractionValidationResult GetSelectedStatements(IStatement rootStatement, string source, IPositionOffsetMapping positionOffsetMapping, SourceRange sourceRange)
        {
            var visitor = new SelectedStatementVisitor(positionOffsetMapping, sourceRange, source);
            
            ((IExprement)rootStatement).AcceptVisitor(visitor);

            if (!visitor._statementList.Any())
            {
                return ExtractionValidationResult_Failed.NoStatementsSelected();
            }

            return new ExtractionValidationResult_Okay(visitor._unionRange, visitor._statementList);
        }
        
        private static bool IsRealStatement(IStatement st)
        {
            return st is IExitStatement
                || st is IReturnStatement
                || st is ICaseStatement
                || st is IExpressionStatement
                || st is IJumpStatement
                || st is IIfStatement
                || st is IContinueStatement
                || st is IForStatement
                || st is IRepeatStatement
                || st is IWhileStatement;
        }

        /// <summary>
        /// Called after the children of st were visited, with childStart being the list length
        /// before them. If st itself is collected it is the last entry, and the children before it
        /// are removed. For example, childStart 2 and three children give Count 6 after adding st,
        /// so RemoveRange(2, 3) leaves st at index 2. If st is not collected, its children stay.
        /// </summary>
        private void GenericVisitKillChildren(int childStart, IStatement st)
        {
            if (GenericVisit(st))
            {
                _statementList.RemoveRange(childStart, _statementList.Count - childStart - 1);
            }
        }

        /// <summary>
        /// Statements without a position, with zero length, or whose position cannot be mapped are
        /// ignored and claim no tokens.
        /// </summary>
        private bool GenericVisit(IStatement st)
        {
            if (st.Position == null || st.Position.Length == 0)
                return false;

            var stRange = Helper.GetOffsets(_positionOffsetMap, st.Position.PositionCombination, (int)st.Position.Length);
            if (!stRange.HasValue)
                return false;

            // RemoveAll both tests and claims. Tokens already taken by a child cannot make the
            // parent count, so a compound statement is selected only when some token outside its
            // visited children is selected.
            if (_tokenList.RemoveAll(tok => tok.Overlaps(stRange.Value)) > 0)
            {
                _unionRange = Helper.GenerateUnion(_positionOffsetMap, _unionRange, new SourceRange(st.Position.PositionCombination, (int)st.Position.Length));
                if (IsRealStatement(st))
                {
                    _statementList.Add(st);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A sequence is not a statement of its own here; it only forwards to each child in list
        /// order.
        /// </summary>
        public void visit(ISequenceStatement st)
        {
            foreach (IStatement s in st.Statements)
            {
                ((IExprement)s).AcceptVisitor(this);
            }
        }


        /// <summary>
        /// Only each branch body and the ELSE body are visited, then the CASE statement itself
        /// through GenericVisitKillChildren.
        /// </summary>
        public void visit(ICaseStatement casest)
        {
            int startidx = _statementList.Count;


            foreach (ICase cs in casest.Cases)
            {
                ((IExprement)cs.Controlled).AcceptVisitor(this);
            }

            if (casest.Else != null)
            {
                ((IExprement)casest.Else).AcceptVisitor(this);
            }
            GenericVisitKillChildren(startidx, casest);
        }

        /// <summary>
        /// Visits the THEN body, each ELSIF body and the optional ELSE body before testing the IF
        /// statement itself, so its children are collected first and can be replaced by it.
        /// </summary>
        public void visit(IIfStatement ifst)
        {
            int startidx = _statementList.Count;
            ((IExprement)ifst.IfThen).AcceptVisitor(this);
            foreach (IElseIf cs in ifst.ElseIf)
            {
                ((IExprement)cs.Controlled).AcceptVisitor(this);
            }
            if (ifst.IfElse != null)
            {
                ((IExprement)ifst.IfElse).AcceptVisitor(this);
            }
            GenericVisitKillChildren(startidx, ifst);
        }

        /// <summary>
        /// The loops follow the same pattern with their single body.
        /// </summary>
        public void visit(IForStatement forloop)
        {
            int startidx = _statementList.Count;
            ((IExprement)forloop.Controlled).AcceptVisitor(this);
            GenericVisitKillChildren(startidx, forloop);
        }

        public void visit(IRepeatStatement repeat)
        {
            int startidx = _statementList.Count;
            ((IExprement)repeat.Controlled).AcceptVisitor(this);
            GenericVisitKillChildren(startidx, repeat);
        }

        public void visit(IWhileStatement whilst)
        {
            int startidx = _statementList.Count;
            ((IExprement)whilst.Controlled).AcceptVisitor(this);
            GenericVisitKillChildren(startidx, whilst);
        }




        /// <summary>
        /// Leaf statements need no child handling, so the result of GenericVisit is ignored.
        /// </summary>
        public void visit(IExitStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IReturnStatement st)
        {
            GenericVisit(st);
        }

        public void visit(ILabelStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IPragmaStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IEmptyStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IBreakPointStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IPragmaAssertion st)
        {
            GenericVisit(st);
        }

        public void visit(IDefineStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IPragmaIfStatement st)
        {
            GenericVisit(st);
        }

        public void visit(ICaseLabelStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IExpressionStatement st)
        {
            GenericVisit(st);
        }

        public void visit(ICommentStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IJumpStatement st)
        {
            GenericVisit(st);
        }

        public void visit(IContinueStatement st)
        {
            GenericVisit(st);
        }


        #region unecessary visits
        /// <summary>
        /// Expression nodes carry no selection logic; these empty bodies only satisfy IExprVisitor.
        /// </summary>
        public void visit(ICompiledPOU st)
        {
        }

        public void visit(IAssignmentExpression assign)
        {
        }

        public void visit(ICallExpression call)
        {
        }

        public void visit(IOperatorExpression op)
        {
        }

        public void visit(IConversionExpression conv)
        {
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        public void visit(IVariableExpression variable)
        {
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
        }

        public void visit(ICompoAccessExpression compo)
        {
        }
        public void visit(IDeRefAccessExpression deref)
        {
        }

        public void visit(IGlobalScopeExpression globexp)
        {
        }

        public void visit(ICaseRangeExpression caserange)
        {
        }

        public void visit(IDefineReference defref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IHasValueExpression hasvalue)
        {
        }

        #endregion
    }

}
