// Stand-in of the host (IDE core) type ApplicationState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The state of an application on the controller.</summary>
    public enum ApplicationState
    {
        None,
        Run,
        Stop,
        Exception,
        Simulation
    }
}
