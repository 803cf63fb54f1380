/*
 * Exposes the title, version, company and default namespace of the libraries behind the IecSfc and
 * Analyzation placeholders. Each getter reads the matching tuple in
 * SfcSecondLevelResolution.s_dictResolutions, with Item1 to Item4 in that order. The key is looked
 * up on every call, and an empty string is returned if it is absent. Only the static table is
 * read, so a library chosen through the OEM customization in ResolvePlaceholder does not appear
 * here.
 */
using System;

/// <summary>
/// This file contains helper functions for details on the library of the 2nd level placeholder resolutions of the SFC library placeholders
/// </summary>
namespace PELTELOR.ElreVia.SFCObject
{
    // Helper class for the library with the placeholder $IecSfc
    public static class IecSfcLibHelper
    {
        /// <summary>
        /// Item1 of the IecSfc tuple, which the table sets to IecSfc.
        /// </summary>
        public static string Title
        { get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out libData))
                {
                    return libData.Item1;
                }
                // Returns an empty string, not null, when the key is missing, so callers can
                // concatenate the result without a null check.
                return string.Empty;
            }
        }
        public static string Version
        {
            get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out libData))
                {
                    return libData.Item2;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Item3, the company shown in parentheses when ResolvePlaceholder formats the library
        /// string.
        /// </summary>
        public static string Company
        {
            get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out libData))
                {
                    return libData.Item3;
                }
                return string.Empty;
            }
        }
        public static string DefaultNamespace
        {
            get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("IecSfc", out libData))
                {
                    return libData.Item4;
                }
                return string.Empty;
            }
        }
    }

    // Helper class for the library with the placeholder $Analyzation
    public static class AnalyzationLibHelper
    {
        /// <summary>
        /// Performs the same lookups as IecSfcLibHelper, against the Analyzation key.
        /// </summary>
        public static string Title
        {
            get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out libData))
                {
                    return libData.Item1;
                }
                return string.Empty;
            }
        }
        public static string Version
        {
            get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out libData))
                {
                    return libData.Item2;
                }
                return string.Empty;
            }
        }
        public static string Company
        {
            get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out libData))
                {
                    return libData.Item3;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Item4, the namespace that ResolvePlaceholder also returns as stDefaultNamespace for this
        /// placeholder.
        /// </summary>
        public static string DefaultNamespace
        {
            get
            {
                System.Tuple<string, string, string, string> libData;
                if (SfcSecondLevelResolution.s_dictResolutions.TryGetValue("Analyzation", out libData))
                {
                    return libData.Item4;
                }
                return string.Empty;
            }
        }
    }
}
