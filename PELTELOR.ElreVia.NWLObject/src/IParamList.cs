// Written for this build: the network object plug-in's own IParamList (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IParamList
    {
        void AppendParam(string st, string stType);
        void InsertParam(int i, string st, string stType);
        string[] Names { get;}
        void RemoveParam(int i);
        string[] Types { get;}
    }
}
