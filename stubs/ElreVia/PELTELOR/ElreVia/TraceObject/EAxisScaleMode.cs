// Stand-in of the host (IDE core) type EAxisScaleMode of the trace object plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>How an axis of a trace diagram is scaled.</summary>
    public enum EAxisScaleMode
    {
        /// <summary>The axis follows the values.</summary>
        UserDefined,
        /// <summary>A fixed range, starting at the newest value minus the range.</summary>
        AutoOffset,
        /// <summary>Fixed minimum and maximum.</summary>
        FixedScale
    }
}
