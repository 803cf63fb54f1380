// Written for this build: the network object plug-in's own INetworkWithIL (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INetworkWithIL : INetwork4
    {
        void ActivateIL(Guid guidObject);
        void AppendILLine(IILStatement illine);
        bool FBDValid { get; set; }
        IILStatement GetILLine(int i);
        bool ILActive { get; set; }
        int ILLineCount { get; }
        bool ILValid { get; set; }
        void InsertILLine(int i, IILStatement illine);
        void RemoveILLine(int i);
    }
}
