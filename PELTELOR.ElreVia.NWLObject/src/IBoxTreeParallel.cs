// Written for this build: the network object plug-in's own IBoxTreeParallel (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeParallel : IBoxTree
    {
        IBoxTree GetTree(int i);
        IBoxTree Input { get; }
        void Insert(int i, IBoxTree ibt);
        OperationMode Mode { get; set; }
        void Remove(int i);
        void Set(int i, IBoxTree ibt);
        IBoxTree[] Trees { get; }

        void Append(IBoxTree ibt);
    }
}
