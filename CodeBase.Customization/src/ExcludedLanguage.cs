// Missing vendor code (CodeBase.Customization), written for this build from its callers (013's wizard objects and supported
// languages); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>A language (by its guid) the OEM customization leaves out of a POU or task.</summary>
    public class ExcludedLanguage
    {
        private readonly OemExcludedLanguage excludedLanguage;

        internal ExcludedLanguage(OemExcludedLanguage excludedLanguage)
        {
            this.excludedLanguage = excludedLanguage;
        }

        /// <summary>The language is left out only in a redundant project.</summary>
        public bool OnlyRedundantProject => excludedLanguage.OnlyRedundantProject;

        public Guid Value => new Guid(excludedLanguage.Value);
    }
}
