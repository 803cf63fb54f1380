// Written for this build: part of 004's own code that was not shipped (a call of the language model manager as 004 makes it).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    internal static class LanguageModelManagers
    {
        /// <summary>The name of the application (without its device).</summary>
        public static string GetApplicationNameByGuid(this ILanguageModelManager21 lmm, Guid applicationGuid)
        {
            return lmm.GetApplicationNameByGuid(applicationGuid, false);
        }
    }
}
