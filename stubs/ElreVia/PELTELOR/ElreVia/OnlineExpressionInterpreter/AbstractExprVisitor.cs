// Stand-in of the host (IDE core) type AbstractExprVisitor: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Base of the visitors of online expressions: every visit does nothing unless overridden. It
    /// holds the operators that can be evaluated online (with their operand counts), those allowed
    /// in monitored indexes, and the first failure a visitor records.
    /// </summary>
    public abstract class AbstractExprVisitor : IExprVisitor
    {
        /// <summary>The operators that can be evaluated online, with their operand counts.</summary>
        protected static readonly Dictionary<Operator, int> _htOperandCount = new Dictionary<Operator, int>
        {
            { Operator.Plus, 2 }, { Operator.Minus, 2 }, { Operator.Times, 2 }, { Operator.Divide, 2 }, { Operator.Mod, 2 },
            { Operator.Equal, 2 }, { Operator.NotEqual, 2 }, { Operator.Less, 2 }, { Operator.Greater, 2 },
            { Operator.LessEqual, 2 }, { Operator.GreaterEqual, 2 },
            { Operator.And, 2 }, { Operator.Or, 2 }, { Operator.Xor, 2 }, { Operator.Not, 1 }, { Operator.Negate, 1 },
        };

        /// <summary>The operators allowed in the index of a monitored index access (integer arithmetic).</summary>
        protected static readonly Dictionary<Operator, int> _htOperandCountIndexAccess = new Dictionary<Operator, int>
        {
            { Operator.Plus, 2 }, { Operator.Minus, 2 }, { Operator.Times, 2 }, { Operator.Divide, 2 }, { Operator.Mod, 2 }, { Operator.Negate, 1 },
        };

        /// <summary>Set while the indexes of an index access are checked (nothing is monitored then).</summary>
        protected bool _bCheckIndexAccessExpression;

        protected OnlineExpressionException _onlineExpressionException;

        /// <summary>The failure recorded while visiting, or null.</summary>
        public OnlineExpressionException Exception
        {
            get { return _onlineExpressionException; }
        }

        public virtual void visit(IWhileStatement whilst) { }
        public virtual void visit(IRepeatStatement repeat) { }
        public virtual void visit(IForStatement forloop) { }
        public virtual void visit(IExitStatement exit) { }
        public virtual void visit(IContinueStatement cont) { }
        public virtual void visit(ISequenceStatement seq) { }
        public virtual void visit(IAssignmentExpression assign) { }
        public virtual void visit(IIfStatement ifst) { }
        public virtual void visit(IReturnStatement returnst) { }
        public virtual void visit(IJumpStatement gotost) { }
        public virtual void visit(ILabelStatement label) { }
        public virtual void visit(ICommentStatement comment) { }
        public virtual void visit(IPragmaStatement pragma) { }
        public virtual void visit(IExpressionStatement expstat) { }
        public virtual void visit(ICallExpression call) { }
        public virtual void visit(IOperatorExpression op) { }
        public virtual void visit(IConversionExpression conv) { }
        public virtual void visit(IThisExpression thisexp) { }
        public virtual void visit(IBaseExpression baseexp) { }
        public virtual void visit(ILiteralExpression literal) { }
        public virtual void visit(IAddressExpression address) { }
        public virtual void visit(IVariableExpression variable) { }
        public virtual void visit(IIndexAccessExpression indexaccess) { }
        public virtual void visit(ICompoAccessExpression compo) { }
        public virtual void visit(IDeRefAccessExpression deref) { }
        public virtual void visit(IGlobalScopeExpression globexp) { }
        public virtual void visit(IEmptyStatement empty) { }
        public virtual void visit(ICaseRangeExpression caserange) { }
        public virtual void visit(ICaseLabelStatement caselabel) { }
        public virtual void visit(ICaseStatement casest) { }
        public virtual void visit(IBreakPointStatement bpstate) { }
        public virtual void visit(IDefineReference defref) { }
        public virtual void visit(IVariableReference varref) { }
        public virtual void visit(ITypeReference typeref) { }
        public virtual void visit(IPouReference pouref) { }
        public virtual void visit(IDefinedExpression defexp) { }
        public virtual void visit(IPragmaOperatorExpression popexp) { }
        public virtual void visit(IPragmaIfStatement pifst) { }
        public virtual void visit(IDefineStatement defstate) { }
        public virtual void visit(IHasTypeExpression hastype) { }
        public virtual void visit(IHasAttributeExpression hasattribute) { }
        public virtual void visit(IHasValueExpression hasvalue) { }
        public virtual void visit(IPragmaAssertion assertion) { }
    }
}
