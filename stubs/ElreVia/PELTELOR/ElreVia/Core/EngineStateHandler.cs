// Stand-in of the host (IDE core) type EngineStateHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Handler of the engine's state events (user interface ready, exiting).</summary>
    public delegate void EngineStateHandler();
}
