using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeBase.Customization
{
    /// <summary>
    /// Computes the languages that wizard-created objects may use, once for normal and once for
    /// redundant projects.
    /// </summary>
    internal class SupportedLanguages
    {
        private readonly Lazy<Dictionary<bool, Guid[]>> _languages;

        public SupportedLanguages(IWizardObject wizardObject)
        {
            // Deferred until first use so the plug-in cache is read only when needed, and then
            // only once.
            _languages = new Lazy<Dictionary<bool, Guid[]>>(() =>
            {
                var queries = new[] { false, true };
                return queries.ToDictionary(value => value, value => GetLanguages(wizardObject, value).ToArray());
            });
        }

        /// <summary>
        /// Both keys always exist, so any bool is a valid index.
        /// </summary>
        public IEnumerable<Guid> this[bool redundantProject] => _languages.Value[redundantProject];

        public bool IsValidLanguage(Guid language, bool redundantProject)
        {
            return _languages.Value[redundantProject].Contains(language);
        }

        private static IEnumerable<Guid> GetLanguages(IWizardObject wizardObject, bool redundantProject)
        {
            // An optional object also accepts Guid.Empty, meaning no language chosen.
            if (wizardObject.OptionalObject)
            {
                yield return Guid.Empty;
            }

            // Entries marked for redundant projects only are kept only when redundantProject is
            // true.
            var includedLanguages = wizardObject.IncludedLanguages.Where(lang => !lang.OnlyRedundantProject || redundantProject).Select(lang => lang.Value).ToList();
            var excludeddLanguages = wizardObject.ExcludedLanguages.Where(lang => !lang.OnlyRedundantProject || redundantProject).Select(lang => lang.Value).ToList();

            // Candidates come from every registered implementation object factory; the plug-in
            // cache order decides the result order.
            var types = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IImplementationObjectFactory).FullName, null);
            // Gib mir alle Sprachen für das Projekt. Es ist manchmal nicht eindeutig in welcher Reihenfolge die Sprachen aufgelöst sind.
            // Mit einer Liste hat man eine Garantie.
            foreach (var type in types)
            {
                // Wenn includedLanguages die Liste leer ist, dann iterieren wir über alle Sprachen. Ansonsten nur über den includeten Sprachen.
                if (!includedLanguages.Any() || includedLanguages.Contains(type))
                {
                    // Exclusion wins over inclusion when a language is in both lists.
                    if (!excludeddLanguages.Contains(type))
                    {
                        yield return type;
                    }
                }
            }
        }
    }
}
