// Stand-in of the host (IDE core) type IFBInterpolator: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The interpolator: runs along the path in cycles of the cycle time and gives the set position of each.</summary>
    public interface IFBInterpolator
    {
        void Connect(IFBProducer producer);

        /// <summary>Interpolates one cycle.</summary>
        void Run();

        /// <summary>The whole path has been run.</summary>
        bool Done();

        IPosData SetPosition { get; }

        IpoStatus Status { get; }

        double Velocity { get; }

        IVector3 Tangent { get; }

        /// <summary>The length of path run so far.</summary>
        double WayPos { get; }

        int CurrentSourceLine { get; }
    }
}
