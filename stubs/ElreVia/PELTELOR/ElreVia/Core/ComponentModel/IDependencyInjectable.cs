// Stand-in of the host (IDE core) type IDependencyInjectable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>An object whose Inject* properties the component model fills.</summary>
    public interface IDependencyInjectable
    {
        /// <summary>Called after all its properties were injected.</summary>
        void InjectionComplete();
    }
}
