using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
// using PELTELOR.ElreVia.Core.Meta; (no type of it is used; declaring that host namespace in the stand-in would hide names of the host code around it)
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Shared managers every commissioning context exposes.
    /// </summary>
    public interface IContext
    {
        IOnlineManager OnlineMgr { get; }

        ILanguageModelManager LanguageModelMgr { get; }

        IObjectManager ObjectMgr { get; }

        ICompilerVersionManager6 CompilerVersionMgr { get; }
    }
}
