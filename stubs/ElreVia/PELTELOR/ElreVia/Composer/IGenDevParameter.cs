// Stand-in of the host (IDE core) type IGenDevParameter: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A parameter of a generated device connected to a device parameter.</summary>
    public interface IGenDevParameter
    {
        uint ParameterID { get; }
        int? ConnectorID { get; }
        string ElemPath { get; }
    }
}
