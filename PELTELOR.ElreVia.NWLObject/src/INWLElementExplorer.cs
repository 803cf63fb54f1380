// Written for this build: the network object plug-in's own INWLElementExplorer (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLElementExplorer
    {
        INWLItem Element { get; }
        bool Find(long idToFind, INetwork inw);
        bool Find(long idToFind, INWLImplementationObject2 implObj);
        bool Find(INWLItem itemToFind, INetwork inw);
        bool Find(INWLItem itemToFind, INWLImplementationObject2 implObj);
        int IndexInParent { get; }
        int IndexInParentParent { get; }
        INetwork Network { get; }
        int NetworkItemIndex { get; }
        INWLItem Parent { get; }
        INWLItem ParentParent { get; }
    }
}
