/*
 * Finds the source position and length of the statement that ends a given statement tree. A
 * visitor descends only into the final branch of each compound statement: the last sequence
 * element, the else or then part, the last case, or the finally, catch or try block. When it
 * reaches a leaf statement kind it stores that statement in LastFound. Expression and declaration
 * nodes fall through to the empty handlers of the base class and change nothing.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using System.Linq;

namespace PELTELOR.ElreVia.CloneDetection
{
    class LastSourcePosition : LastSourcePositionNotVisitedExpressions , IExprementVisitor
    {
        private _IStatement LastFound { get; set; }

        /// <summary>
        /// Any exception during the walk is swallowed, and the caller gets -1 and null instead.
        /// This includes a statement that is not an _IExprement, or an empty list passed to Last().
        /// </summary>
        public static ISourcePosition GetLastStatementSourcePosition(_IStatement state, out int nLength)
        {
            try
            {
                LastSourcePosition visitor = new LastSourcePosition();
                (state as _IExprement).Accept(visitor);
                // If the walk reached only a node kind with an empty handler, LastFound stays
                // null, and -1 marks that no length was found.
                nLength = visitor.LastFound == null ? -1 : (visitor.LastFound as _IExprement).LengthIntern;
                return (visitor.LastFound as IExprement)?.Position;
            }
            catch
            {
                // The same sentinel pair as the not-found case, so callers treat a failure and a
                // missing result alike.
                nLength = -1;
                return null;
            }
        }

        /// <summary>
        /// The loop kinds end with their body, so the search continues in the controlled statement.
        /// </summary>
        public void visit(_IWhileStatement whilst)
        {
            whilst._Controlled.Accept(this);
        }

        public void visit(_IRepeatStatement repeat)
        {
            repeat._Controlled.Accept(this);
        }
 
        public void visit(_IForStatement forloop)
        {
            forloop._Controlled.Accept(this); 
        }

        /// <summary>
        /// Leaf kinds record themselves. A later leaf reached in the same walk would overwrite
        /// this.
        /// </summary>
        public void visit(_IExitStatement exit)
        {
            LastFound = exit;
        }

        public void visit(_IContinueStatement cont)
        {
            LastFound = cont;
        }

        public void visit(_ISequenceStatement seq)
        {
            // Only the final element can hold the last statement. An empty list makes Last()
            // throw, which GetLastStatementSourcePosition catches.
            seq._StatementList.Last().Accept(this);
        }

        public void visit(_IIfStatement ifst)
        {
            // The else part comes after the then part in the source, so it is preferred. If
            // neither part exists, LastFound is left unchanged.
            if (ifst._IfElse != null)
            {
                ifst._IfElse.Accept(this);
                return;
            }
            if (ifst._IfThen != null)
            {
                ifst._IfThen.Accept(this);
                return;
            }
        }

        public void visit(_IReturnStatement returnst)
        {
            LastFound = returnst;
        }

        public void visit(_IJumpStatement gotost)
        {
            LastFound = gotost;
        }

        public void visit(_ILabelStatement label)
        {
            LastFound = label;
        }

        public void visit(_ICommentStatement comment)
        {
            LastFound = comment;
        }

        public void visit(_IPragmaStatement pragma)
        {
            LastFound = pragma;
        }

        public void visit(_IExpressionStatement expstat)
        {
            LastFound = expstat;
        }

        public void visit(_IEmptyStatement empty)
        {
            LastFound = empty;
        }

        public void visit(_ICaseLabelStatement caselabel)
        {
            LastFound = caselabel;
        }

        public void visit(_ICaseStatement casest)
        {
            // Visits the else part when Else is set; otherwise it descends into the body of the
            // final case.
            if (casest.Else != null)
            {
                casest._Else.Accept(this);
                return;         
            }
            casest._Cases.Last()._Controlled.Accept(this);
        }

        public void visit(_IPragmaIfStatement pifst)
        {
            (pifst.IfThen).Accept(this);
        }

        public void visit(_IBreakPointStatement bpstate)
        {
            LastFound = bpstate;
        }

        public void visit(_IDefineStatement defstate)
        {
            LastFound = defstate;
        }

        public void visit(_IPragmaAssertion assertion)
        {
            LastFound = assertion;
        }

        public void visit(_ITryCatchStatement trycatch)
        {
            // Tries finally, then catch, then try, taking the last part that is present.
            if (trycatch._Finally != null)
            {
                trycatch._Finally.Accept(this);
                return;
            }
            if (trycatch._Catch != null)
            {
                trycatch._Catch.Accept(this);
                return;
            }
            if (trycatch._Try != null)
            {
                trycatch._Try.Accept(this);
                return;
            }
        }

    }
}
