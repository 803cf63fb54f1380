// Written for this build: the network object plug-in's own INWLImplementationObject2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLImplementationObject2 : INWLImplementationObject
    {
        void Accept(INWLItemVisitor visitor);
    }
}
