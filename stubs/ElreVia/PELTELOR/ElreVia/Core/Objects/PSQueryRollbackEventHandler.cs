// Stand-in of the host (IDE core) type PSQueryRollbackEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public delegate void PSQueryRollbackEventHandler(object sender, PSQueryRollbackEventArgs e);
}
