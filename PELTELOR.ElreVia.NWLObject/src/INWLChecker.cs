// Written for this build: the network object plug-in's own INWLChecker (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLChecker : INWLItemVisitor2
    {
    }
}
