// Stand-in of the host (IDE core) type AxisSettings of the trace object plug-in: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>The scaling of one axis; a clone shares nothing with its original.</summary>
    public class AxisSettings : IAxisSettings2, ICloneable
    {
        public EAxisScaleMode Mode { get; set; } = EAxisScaleMode.UserDefined;

        public double MinVal { get; set; }

        public double MaxVal { get; set; } = 100.0;

        public double Range { get; set; } = 10.0;

        public bool TickMarkFixedSpacing { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
