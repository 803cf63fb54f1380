// Written for this build: the network object plug-in's own IBoxTreeBox6 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IBoxTreeBox6 : IBoxTreeBox5
    {
        IFlags2[] InputFlags { get; }
        void ReplaceInput(int nIndex, IBoxTree ibt);
        void SetInputFlag(int nIndex, IFlags2 flags);
    }
}
