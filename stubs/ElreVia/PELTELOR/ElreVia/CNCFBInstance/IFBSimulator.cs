// Stand-in of the host (IDE core) type IFBSimulator: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>Runs configured path preprocessing blocks over a path.</summary>
    public interface IFBSimulator
    {
        void Init(IEnumerable<IFBConfigData> configs, int queueCapacity, IPosData startPosition, IEnumerable<IGeoData> elements, IFBFactory factory);

        /// <summary>The elements after all the configured blocks.</summary>
        IEnumerable<IGeoData> Run();
    }
}
