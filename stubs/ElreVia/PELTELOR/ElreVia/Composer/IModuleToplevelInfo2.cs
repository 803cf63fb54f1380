// Stand-in of the host (IDE core) type IModuleToplevelInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What a module declares for its toplevel instances, second version.</summary>
    public interface IModuleToplevelInfo2 : IModuleToplevelInfo
    {
        /// <summary>Whether the module's toplevel instances generate on their own also when a slot refers to them (decoupled).</summary>
        bool IsDecoupledModule { get; }
    }
}
