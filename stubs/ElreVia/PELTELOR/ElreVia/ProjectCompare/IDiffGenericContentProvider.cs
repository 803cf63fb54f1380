// Stand-in of the host (IDE core) type IDiffGenericContentProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// The content of two compared objects for the generic diff. (Members are added as parts need them: no caller in
    /// this build reads one; the generic diff service and view are part 185.)
    /// </summary>
    public interface IDiffGenericContentProvider
    {
    }
}
