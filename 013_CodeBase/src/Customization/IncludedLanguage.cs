using System;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// Defines a language that should be included for object creation.
    /// </summary>
    public class IncludedLanguage
    {
        /// <summary>
        /// Wraps the serialized entry and reads it on every access without caching.
        /// </summary>
        private OemIncludedLanguage _includedLanguage;

        internal IncludedLanguage(OemIncludedLanguage includedLanguage)
        {
            _includedLanguage = includedLanguage;
        }

        /// <summary>
        /// Gets a value indicating whether only a redundant project should be included.
        /// </summary>
        public bool OnlyRedundantProject => _includedLanguage.OnlyRedundantProject;

        /// <summary>
        /// Gets the id value.
        /// </summary>
        public Guid Value => new Guid(_includedLanguage.Value);
    }
}
