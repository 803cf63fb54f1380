// Stand-in of the host (IDE core) type IMonitoringExpression: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An expression shown with its value while online.</summary>
    public interface IMonitoringExpression
    {
        IVarRef VarRef { get; }

        /// <summary>Whether the expression's variable is forced on the controller.</summary>
        bool Forced { get; set; }
    }
}
