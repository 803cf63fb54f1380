// Stand-in of the host (IDE core) type IEnumParameter : a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>An F-parameter with a list of allowed values.</summary>
    public interface IEnumParameter<T> : IFParameter<T>
    {
        IList<T> AllowedValues { get; }
    }
}
