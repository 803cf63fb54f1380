// Stand-in of the host (IDE core) type OperatingStateChangedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The operating state of a device or application changed (its object's guid in the arguments).</summary>
    public delegate void OperatingStateChangedEventHandler(object sender, OnlineEventArgs e);
}
