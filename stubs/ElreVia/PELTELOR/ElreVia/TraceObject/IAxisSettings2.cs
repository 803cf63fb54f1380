// Stand-in of the host (IDE core) type IAxisSettings2 of the trace object plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>The scaling of one axis, with the tick-mark spacing.</summary>
    public interface IAxisSettings2 : IAxisSettings
    {
        /// <summary>Whether two tick marks are always the same distance apart.</summary>
        bool TickMarkFixedSpacing { get; set; }
    }
}
