/*
 * Declares the callbacks the implicit format check drives: it is set up once for a project handle
 * and object guid, then asks about flags, reports warnings with a suggested repair, and raises or
 * clears a critical-warning state.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Used for controlling the client side implicit format check.
    /// </summary>
    public interface IAdapterFormatCheck
    {
        void Initialize(int nProjectHandle, Guid guidObj);

        bool IsFlagsFixed(IFlags flags);
        
        /// <summary>
        /// lItemId, lParentItemId and nIndexInParent locate the item the warning is about;
        /// guessAction carries the proposed repair, and stHint extra text for it.
        /// </summary>
        void ReportFormatCheckWarning(long lPosition, string stMessage, long lItemId, long lParentItemId, int nIndexInParent, GuessAction guessAction, string stHint);

        bool ProcessCompilerVersion();

        void SetCriticalWarning(bool bValue);
    }


}
