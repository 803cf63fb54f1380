// Stand-in of the host (IDE core): an ELSIF part of the stand-in's structured text parse tree; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>ELSIF condition THEN statements.</summary>
    internal class StElseIf : _IElseIf, IElseIf
    {
        public StElseIf(_IExpression condition, _IStatement controlled)
        {
            _Condition = condition;
            _Controlled = controlled;
        }

        public _IExpression _Condition { get; }

        public _IStatement _Controlled { get; }
    

        IStatement IElseIf.Controlled
        {
            get { return _Controlled; }
        }
    }
}
