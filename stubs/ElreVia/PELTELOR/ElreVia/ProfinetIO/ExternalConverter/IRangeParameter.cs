// Stand-in of the host (IDE core) type IRangeParameter : a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>An F-parameter with a range of values.</summary>
    public interface IRangeParameter<T> : IFParameter<T>
    {
        T Max { get; set; }

        T Min { get; set; }
    }
}
