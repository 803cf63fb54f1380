// Written for this build: the network object plug-in's own IBoxTreeBox (not shipped), with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox : IBoxTree
    {
        void AppendInputItem(IBoxTree ibt);
        string BoxType { get; set; }
        Operator CallType { get; set; }
        IBoxTree[] InputItemList { get; }
        IParamList InputParams { get; }
        void InsertInputItem(int i, IBoxTree ibt);
        IOperand Instance { get; }
        IParamList OutputParams { get; }
        IOutputItemList Outputs { get; }
        void RemoveInputItem(int i);
    }
}
