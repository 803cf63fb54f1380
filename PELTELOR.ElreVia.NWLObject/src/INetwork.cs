// Written for this build: the network object plug-in's own INetwork (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INetwork : INWLItem
    {
        void AppendSplitPoint(IOperand iop);
        void AppendTree(IBoxTree ibt);
        string Comment { get; set; }
        INWLItem GetItemById(long id);
        IOperand GetSplitPoint(int i);
        IBoxTree GetTree(int i);
        void InsertSplitPoint(int i, IOperand iop);
        void InsertTree(int i, IBoxTree ibt);
        string Label { get; set; }
        int NetworkItemCount { get; }
        bool OutCommented { get; set; }
        void RemoveNetworkItem(int i);
        void SetTree(int i, IBoxTree ibt);
        string Title { get; set; }
    }
}
