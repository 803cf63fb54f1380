// Stand-in of the host (IDE core) type IAutoDeclare: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>A variable declared by the auto-declare service.</summary>
    public interface IAutoDeclare
    {
        string Name { get; }
    }
}
