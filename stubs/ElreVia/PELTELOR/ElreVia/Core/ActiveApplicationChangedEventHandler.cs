// Stand-in of the host (IDE core) type ActiveApplicationChangedEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The active application of the project changed.</summary>
    public delegate void ActiveApplicationChangedEventHandler(IProject project);
}
