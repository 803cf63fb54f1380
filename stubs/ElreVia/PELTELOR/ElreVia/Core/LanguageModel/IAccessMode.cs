// Stand-in of the host (IDE core) type IAccessMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>How a node's data is accessed (read, written, its address taken, ...).</summary>
    public interface IAccessMode
    {
        /// <summary>True when the access has the flag.</summary>
        bool GetAccessMode(AccessModeFlags flag);
    }
}
