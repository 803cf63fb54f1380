// Stand-in of the host (IDE core): JMP label of the stand-in's structured text parse tree; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>JMP label (unconditional: structured text has no conditional jump).</summary>
    internal class StJumpStatement : StStatement, _IJumpStatement, IJumpStatement
    {
        public StJumpStatement(StSource source, int nOffset, int nLength, string stLabel)
            : base(source, nOffset, nLength)
        {
            Label = stLabel;
        }

        public string Label { get; }

        public _IExpression _Condition
        {
            get { return null; }
        }

        IExpression IJumpStatement.Condition
        {
            get { return null; }
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IJumpStatement)this);
        }
    }
}
