using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Meta;
using _3S.ElreVia.Core.Online;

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
