// Stand-in of the host (IDE core): a jump label (label:) of the stand-in's structured text parse tree; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A jump label (label:), before the statement it marks.</summary>
    internal class StLabelStatement : StStatement, _ILabelStatement, ILabelStatement
    {
        public StLabelStatement(StSource source, int nOffset, int nLength, string stText)
            : base(source, nOffset, nLength)
        {
            OrgText = stText;
        }

        /// <summary>The label as written.</summary>
        public string OrgText { get; }

        public string Text
        {
            get { return OrgText; }
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ILabelStatement)this);
        }
    }
}
