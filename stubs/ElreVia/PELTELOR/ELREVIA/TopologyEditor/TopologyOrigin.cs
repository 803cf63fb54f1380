// Stand-in of the host (IDE core) type TopologyOrigin: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ELREVIA.TopologyEditor
{
    /// <summary>Where a topology model comes from: the configuration or a scan of the network.</summary>
    public enum TopologyOrigin
    {
        Config,
        Online,
    }
}
