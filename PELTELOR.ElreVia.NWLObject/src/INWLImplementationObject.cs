// Written for this build: the network object plug-in's own INWLImplementationObject (not shipped), with only the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLImplementationObject : PELTELOR.ElreVia.ImplementationObject.IImplementationObject, IEmbeddedObject
    {
        void AppendNetwork(INetwork inw);
        string DefaultViewMode { get; set; }
        INetwork GetNetwork(int i);
        int GetNextBranchCounter();
        void InsertNetwork(int i, INetwork inw);
        INetwork[] NetworkList { get; }
        IObject OwnerObject { get; set; }
        void RemoveNetwork(int i);
    }
}
