// Stand-in of the host (IDE core) type IPersistentGVLObject4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>A persistent variable list (a global variable list whose variables keep their values).</summary>
    public interface IPersistentGVLObject4 : IPersistentGVLObject
    {
        /// <summary>Whether the list is kept in the new persistence mode (its variables are placed by the runtime).</summary>
        bool IsNewMode();
    }
}
