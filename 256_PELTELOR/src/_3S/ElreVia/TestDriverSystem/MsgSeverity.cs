/*
 * Pairs a translated display name with the name used in configuration values for each severity
 * filter choice, with an extra All entry placed before the Severity values. One lookup maps a
 * stored configuration name back to its entry, and another maps a Severity to its translated text
 * for reports.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    class MsgSeverity
    {
        readonly string _translated;
        readonly string _configation;

        internal MsgSeverity(String translatedName, String configurationName)
        {
            _translated = translatedName;
            _configation = configurationName;
        }

        internal String Translated
        {
            get { return _translated; }
        }

        internal String Configuration
        {
            get { return _configation; }
        }

        /// <summary>
        /// Configuration names other than All are the Severity enum names, so they parse back with
        /// Enum.TryParse, as TestActionFindMessage does.
        /// </summary>
        internal static readonly MsgSeverity[] AVAILABLE_SEVERITIES = new MsgSeverity[]
            {
                new MsgSeverity(Strings.MsgSeverity_All, "All" ), // must be at first because defaults are set with this index
                new MsgSeverity(Strings.MsgSeverity_FatalError, Severity.CriticalError .ToString()),
                new MsgSeverity(Strings.MsgSeverity_Error, Severity.Error.ToString()),
                new MsgSeverity(Strings.MsgSeverity_Warning, Severity.Warning.ToString()),
                new MsgSeverity(Strings.MsgSeverity_Information, Severity.Information .ToString()),
                new MsgSeverity(Strings.MsgSeverity_Text, Severity.Text.ToString()),
            };

        /// <summary>
        /// Returns the translated name, so anything that formats an entry shows the localized
        /// label.
        /// </summary>
        public override string ToString()
        {
            return _translated;
        }

        /// <summary>
        /// Combines both names with XOR, which agrees with Equals comparing both names.
        /// </summary>
        public override int GetHashCode()
        {
            return _translated.GetHashCode() ^ _configation.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            MsgSeverity p = obj as MsgSeverity;
            if (p == null) return false;
            return _translated.Equals(p._translated) && _configation.Equals(p._configation);
        }

        internal static MsgSeverity GetSeverityByConfiguration(String configName)
        {
            // Performs a linear, case-sensitive search on the configuration name. For example,
            // Error returns the third entry, and an unknown or null name returns null.
            foreach(var severity in AVAILABLE_SEVERITIES)
            {
                if(severity._configation.Equals(configName))
                {
                    return severity;
                }
            }
            return null;
        }

        internal static string GetTranslatedSeverity(Severity severity)
        {
            switch(severity)
            {
                case Severity.CriticalError: return Strings.MsgSeverity_FatalError;
                case Severity.Error: return Strings.MsgSeverity_Error;
                case Severity.Warning: return Strings.MessageType_Warning;
                case Severity.Information: return Strings.MsgSeverity_Information;
                case Severity.Text: return Strings.MsgSeverity_Text;
                // Values without a case, such as an undefined numeric Severity, fall back to the
                // enum's own string form.
                default: return severity.ToString();
            }
        }
    }
}
