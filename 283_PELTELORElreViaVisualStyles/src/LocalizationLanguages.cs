/*
 * Caches the effective culture's full name and its two-letter ISO language name. Both are filled
 * on the first read of either property and refreshed on every later culture change.
 */
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles
{
    static class LocalizationLanguages
    {
        internal static string SpecificLanguage
        {
            get
            {
                Initialize();

                return s_stSpecificLanguage;
            }
        }


        internal static string NeutralLanguage
        {
            get
            {
                Initialize();

                return s_stNeutralLanguage;
            }
        }

        private static void Initialize()
        {
            // s_attached makes the first read subscribe to EffectiveCultureChanged only once. The
            // handler is never detached, so the cached names follow the culture for the rest of
            // the process.
            if (s_attached) return;

            AssignLanguageNames();

            ComponentManager.Singleton.EffectiveCultureChanged += EffectiveCultureChanged;

            s_attached = true;
        }

        private static void AssignLanguageNames()
        {
            s_stSpecificLanguage = ComponentManager.Singleton.EffectiveCulture.Name;
            s_stNeutralLanguage = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
        }

        private static void EffectiveCultureChanged(object sender, EventArgs e)
        {
            AssignLanguageNames();
        }


        static string s_stSpecificLanguage;
        static string s_stNeutralLanguage;

        static bool s_attached;
    }
}
