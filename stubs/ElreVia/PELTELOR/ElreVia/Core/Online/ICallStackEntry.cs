// Stand-in of the host (IDE core) type ICallStackEntry: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An entry of the call stack of a logged-in application, innermost first.</summary>
    public interface ICallStackEntry
    {
        /// <summary>Location of the POU code.</summary>
        IDataLocation LocationPOU { get; }
    }
}
