// Stand-in of the host (IDE core) type AfterApplicationDownload2EventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Handles the end of an application's download (as the older online manager interface names it).</summary>
    public delegate void AfterApplicationDownload2EventHandler(object sender, OnlineEventArgs e);
}
