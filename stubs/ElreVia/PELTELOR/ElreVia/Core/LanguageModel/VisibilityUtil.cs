// Stand-in of the host (IDE core) type VisibilityUtil: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Whether signatures and variables are hidden from a part of the user interface: the language model manager tells it.</summary>
    public static class VisibilityUtil
    {
        static ILanguageModelManager22 LanguageModelMgr
        {
            get { return (ILanguageModelManager22)Core.SystemInstances.LanguageModelMgr; }
        }

        public static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
        {
            return LanguageModelMgr.IsHiddenSignature(signature, flags);
        }

        /// <summary>A null signature: the variable alone decides.</summary>
        public static bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags)
        {
            return signature != null ? LanguageModelMgr.IsHiddenVariable(signature, variable, flags) : LanguageModelMgr.IsHiddenVariable(variable, flags);
        }
    }
}
