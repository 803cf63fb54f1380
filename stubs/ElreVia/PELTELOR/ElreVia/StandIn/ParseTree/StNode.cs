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

        /// <summary>The stand-in's parse tree is read through the language model manager's visitor (Accept), not the code generators'.</summary>
        public void AcceptVisitor(IExprVisitor visitor)
        {
            throw new NotSupportedException("The stand-in's parse tree has no code generator visit.");
        }

        public abstract void Accept(IExprementVisitor visitor);

        /// <summary>The node's source text.</summary>
        public override string ToString()
        {
            return Source == null || Offset < 0 ? string.Empty : Source.Text.Substring(Offset, Math.Min(Length, Source.Text.Length - Offset));
        }
    }
}
