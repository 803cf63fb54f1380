/*
 * Answers the host's OEM setting queries with one value: a limit of 10 opened editor views, given
 * only on a 32-bit operating system for section "Frame" and key "MaxNumberOfOpenedEditorViews".
 * Every other query gets null from GetValue and false from HasValue.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    [TypeGuid("{B330883F-72FF-493A-9286-457198747FB7}")]
    public class OEMCustomizationProvider : PELTELOR.ElreVia.Core.IOEMCustomizationProvider
    {
        #region IOEMCustomizationProvider Member

        public object GetValue(string stSection, string stKey)
        {
            if (Is64BitOperatingSystem)
            {
                return null;
            }

            // Section and key compare case-insensitively, so "frame" and
            // "maxnumberofopenededitorviews" also match.
            if (SECTION_FRAME.Equals(stSection, StringComparison.OrdinalIgnoreCase)
                && KEY_MAX_OPENED_EDITOR_NUMBER.Equals(stKey, StringComparison.OrdinalIgnoreCase))
            {
                return MAX_OPENED_EDITOR_PAGES;
            }

            return null;
        }

        public bool HasValue(string stSection, string stKey)
        {
            if (Is64BitOperatingSystem)
            {
                return false;
            }

            // Same test as in GetValue, so HasValue is true exactly when GetValue returns a
            // non-null value.
            return SECTION_FRAME.Equals(stSection, StringComparison.OrdinalIgnoreCase)
                && KEY_MAX_OPENED_EDITOR_NUMBER.Equals(stKey, StringComparison.OrdinalIgnoreCase);
        }

        private static bool? _is64BitOperatingSystem = null;
        private static bool Is64BitOperatingSystem
        {
            get
            {
                // Read once and cached in a static field shared by all instances.
                if (_is64BitOperatingSystem == null)
                {
                    _is64BitOperatingSystem = Environment.Is64BitOperatingSystem;
                }

                return (bool)_is64BitOperatingSystem;
            }
        }

        private static readonly string SECTION_FRAME = "Frame";
        private static readonly string KEY_MAX_OPENED_EDITOR_NUMBER = "MaxNumberOfOpenedEditorViews";
        private static readonly int MAX_OPENED_EDITOR_PAGES = 10;
        #endregion
    }
}
