// Stand-in of the host (IDE core) type PreparedValues: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Markers put as prepared value: release the force (and restore the value).</summary>
    public static class PreparedValues
    {
        public static readonly object Unforce = new object();

        public static readonly object UnforceAndRestore = new object();
    }
}
