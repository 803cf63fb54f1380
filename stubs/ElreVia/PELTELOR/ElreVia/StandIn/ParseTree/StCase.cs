// Stand-in of the host (IDE core): a case of a CASE statement of the stand-in's structured text parse tree; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>labels: statements.</summary>
    internal class StCase : _ICase, ICase
    {
        public StCase(_ICaseLabelStatement label, _IStatement controlled)
        {
            _Label = label;
            _Controlled = controlled;
        }

        public _ICaseLabelStatement _Label { get; }

        public _IStatement _Controlled { get; }
    

        ICaseLabelStatement ICase.Label
        {
            get { return (ICaseLabelStatement)_Label; }
        }

        IStatement ICase.Controlled
        {
            get { return _Controlled; }
        }
    }
}
