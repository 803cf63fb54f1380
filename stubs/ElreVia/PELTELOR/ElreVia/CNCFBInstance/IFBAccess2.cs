// Stand-in of the host (IDE core) type IFBAccess2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The access to the CNC function block library, second version: an interpolator with a jerk limit.</summary>
    public interface IFBAccess2 : IFBAccess
    {
        IFBInterpolator CreateInterpolator2(long ipoTimeMikros, IpoVelocityMode velocityMode, double jerkMax);
    }
}
