// Stand-in of the host (IDE core) type ISingleInstanceProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Creates a new instance of the injected type on each call.</summary>
    public interface ISingleInstanceProvider<T>
    {
        T Create();

        /// <summary>The type guid of the instances it creates (Guid.Empty when no type is loaded).</summary>
        System.Guid TypeGuid { get; }
    }
}
