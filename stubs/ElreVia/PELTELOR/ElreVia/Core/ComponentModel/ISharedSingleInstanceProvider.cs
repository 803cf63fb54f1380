// Stand-in of the host (IDE core) type ISharedSingleInstanceProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Gives the one shared instance of the injected type (the system instance, if it is one).</summary>
    public interface ISharedSingleInstanceProvider<T>
    {
        T Value { get; }
    }
}
