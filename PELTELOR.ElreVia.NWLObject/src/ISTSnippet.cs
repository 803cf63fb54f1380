// Written for this build: the network object plug-in's own ISTSnippet (not shipped), with only the members its callers use.
using System;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface ISTSnippet : INWLItem
    {
        ISTImplementationObject Snippet { get; set; }

        void Initialize();
    }
}
