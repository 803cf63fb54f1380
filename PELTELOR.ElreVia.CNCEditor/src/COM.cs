// Written for this build: the CNC editor's angle constants (119's own, not shipped), from its callers.
using System;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>Angle constants: a full turn in degrees and the degree/radian factors.</summary>
    public static class COM
    {
        public const double C_2PI_GRAD = 360.0;
        public const double GRAD_2_RAD = Math.PI / 180.0;
        public const double RAD_2_GRAD = 180.0 / Math.PI;
    }
}
