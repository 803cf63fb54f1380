// Stand-in of the host (IDE core) type IFBAccess: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The access to the CNC function block library: its blocks, and the path pipeline (source, filters, interpolator) run offline.</summary>
    public interface IFBAccess
    {
        Version Version { get; }

        /// <summary>The function blocks of the library.</summary>
        IFBFactory Factory { get; }

        IFBConfigPersistor CreatePersistor();

        /// <summary>A producer handing out the elements in queues of the capacity.</summary>
        IFBProducer CreateSource(IEnumerable<IGeoData> elements, int queueCapacity);

        /// <summary>A filter that passes the elements on and counts them.</summary>
        IFBCounter CreateCounter(int queueCapacity);

        IFBInterpolator CreateInterpolator(long ipoTimeMikros, IpoVelocityMode velocityMode);

        IFBSimulator CreateSimulator();
    }
}
