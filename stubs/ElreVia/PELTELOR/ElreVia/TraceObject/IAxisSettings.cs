// Stand-in of the host (IDE core) type IAxisSettings of the trace object plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>The scaling of one axis of a trace diagram.</summary>
    public interface IAxisSettings
    {
        EAxisScaleMode Mode { get; set; }

        double MinVal { get; set; }

        double MaxVal { get; set; }

        double Range { get; set; }
    }
}
