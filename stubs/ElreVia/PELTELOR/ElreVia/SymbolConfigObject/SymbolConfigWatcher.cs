// Stand-in of the host (IDE core) type SymbolConfigWatcher: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Watches the language model for the symbol configurations: when a language model is added late (after a compile
    /// has started), the symbol configuration of its application has to be rebuilt at the next build.
    /// </summary>
    public class SymbolConfigWatcher
    {
        readonly HashSet<Guid> _applicationsToRebuild = new HashSet<Guid>();

        public SymbolConfigWatcher(ILanguageModelManager languageModelManager)
        {
            languageModelManager.AddLateLanguageModel += OnLanguageModelMgr_AddLateLanguageModel;
        }

        /// <summary>The applications whose symbol configuration has to be rebuilt.</summary>
        public ICollection<Guid> ApplicationsToRebuild
        {
            get { return _applicationsToRebuild; }
        }

        void OnLanguageModelMgr_AddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
        {
            if (e.ApplicationGuid != Guid.Empty)
                _applicationsToRebuild.Add(e.ApplicationGuid);
        }
    }
}
