// Written for this build: the network object plug-in's own IFlags2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IFlags2 : IFlags
    {
        void CopyFrom(IFlags flagsSource);
        FlagsModifier Modifier { get; set; }
        bool Negation2 { get; set; }
        bool Reset { get; set; }
        bool Set2 { get; set; }
    }
}
