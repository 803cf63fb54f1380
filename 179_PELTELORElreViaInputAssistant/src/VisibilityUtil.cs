/*
 * Wraps the language model manager's hiding checks so input-assistant code can ask whether a
 * signature or variable is hidden for a given GUI purpose. The variable overloads use the
 * signature-aware check when a signature is given and fall back to the variable-only check when it
 * is null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Utilities ;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Utilities for visible ness test.
    /// </summary>
    internal static class VisibilityUtil
    {
        internal static bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags)
        {
            return APEnvironment.LanguageModelMgr.IsHiddenSignature(
                (ISignature)signature, flags);

        }


        internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags)
        {
            if (signature != null)
            {
                return APEnvironment.LanguageModelMgr.IsHiddenVariable(signature, var, flags);
            }
            else
            {
                return APEnvironment.LanguageModelMgr.IsHiddenVariable(var, flags);
            }
        }

        /// <summary>
        /// Takes signCurrent into account through ILanguageModelManager24, so the manager must
        /// implement that interface when a signature is given; with a null signature, signCurrent
        /// is ignored.
        /// </summary>
        internal static bool IsHiddenVariable(ISignature signature, IVariable var, GUIHidingFlags flags, ISignature signCurrent)
        {
            if (signature != null)
            {
                ILanguageModelManager24 lm24 = APEnvironment.LanguageModelMgr as ILanguageModelManager24;
                return lm24.IsHiddenVariable(signature, var, flags, signCurrent);
            }
            else
            {
                return APEnvironment.LanguageModelMgr.IsHiddenVariable(var, flags);
            }
        }
    }
}
