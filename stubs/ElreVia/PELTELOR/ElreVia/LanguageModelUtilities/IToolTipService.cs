// Stand-in of the host (IDE core) type IToolTipService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IToolTipService
    {
        /// <summary>The tool tip of a symbol: its declaration line, then its comment (if any) on the next line.</summary>
        string CreateSymbolInfoToolTip(IPreCompileContext pcc, ISignature signature, IVariable variable);

        /// <summary>The tool tip of a watched value: the watched expression and its value.</summary>
        string CreateWatchBoxToolTip(IOnlineVarRef onlineVarRef, IVarRef varRef, string stShortenedValueString);

        /// <summary>Sets what gives the most characters of a comment that a tool tip shows (null: the whole comment).</summary>
        void SetToolTipCommentSizeCallback(ToolTipCommentSizeCallback callback);
    }
}
