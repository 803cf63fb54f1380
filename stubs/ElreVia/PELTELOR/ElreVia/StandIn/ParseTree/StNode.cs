// Stand-in of the host (IDE core): a node of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A node of the parse tree: where it stands in its source and how long it is.</summary>
    internal abstract class StNode : _IExprement
    {
        protected StNode(StSource source, int nOffset, int nLength)
        {
            Source = source;
            Offset = nOffset;
            Length = nLength;
        }

        internal StSource Source { get; }

        internal int Offset { get; set; }

        internal int Length { get; set; }

        public int LengthIntern
        {
            get { return Length; }
        }

        public ISourcePosition Position
        {
            get { return Source == null ? null : Source.PositionOf(Offset, Length); }
        }

        /// <summary>The stand-in folds no constants in a parse tree.</summary>
        public virtual ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        public virtual bool IsLiteral
        {
            get { return false; }
        }

        /// <summary>The stand-in lays out no data.</summary>
        public IDataLocation DataLocation(IScope scope)
        {
            return null;
        }

        public ICodeGeneratorAttributes CGAttributes { get; set; }

        /// <summary>
        /// Calls the visit of the node's kind of the public language model (the language model manager's own visitor
        /// goes through <see cref="Accept"/>). An error node (text the reader could not read) has no public kind: nothing
        /// is visited.
        /// </summary>
        public void AcceptVisitor(IExprVisitor visitor)
        {
            switch (this)
            {
                case ISequenceStatement node: visitor.visit(node); break;
                case IExpressionStatement node: visitor.visit(node); break;
                case IIfStatement node: visitor.visit(node); break;
                case ICaseStatement node: visitor.visit(node); break;
                case ICaseLabelStatement node: visitor.visit(node); break;
                case IForStatement node: visitor.visit(node); break;
                case IWhileStatement node: visitor.visit(node); break;
                case IRepeatStatement node: visitor.visit(node); break;
                case IExitStatement node: visitor.visit(node); break;
                case IContinueStatement node: visitor.visit(node); break;
                case IReturnStatement node: visitor.visit(node); break;
                case IEmptyStatement node: visitor.visit(node); break;
                case IPragmaStatement node: visitor.visit(node); break;
                case IJumpStatement node: visitor.visit(node); break;
                case ILabelStatement node: visitor.visit(node); break;
                case IAssignmentExpression node: visitor.visit(node); break;
                case ICallExpression node: visitor.visit(node); break;
                case IOperatorExpression node: visitor.visit(node); break;
                case ILiteralExpression node: visitor.visit(node); break;
                case IVariableExpression node: visitor.visit(node); break;
                case ICompoAccessExpression node: visitor.visit(node); break;
                case IIndexAccessExpression node: visitor.visit(node); break;
                case IDeRefAccessExpression node: visitor.visit(node); break;
                case ICaseRangeExpression node: visitor.visit(node); break;
            }
        }

        public abstract void Accept(IExprementVisitor visitor);

        /// <summary>The node's source text.</summary>
        public override string ToString()
        {
            return Source == null || Offset < 0 ? string.Empty : Source.Text.Substring(Offset, Math.Min(Length, Source.Text.Length - Offset));
        }
    }
}
