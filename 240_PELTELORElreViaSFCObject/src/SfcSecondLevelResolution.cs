using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Maps the IecSfc and Analyzation placeholders to fixed library references; any other
    /// placeholder name returns null and leaves both out values null.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{128B678D-8ABB-468B-B21E-E84F88B3F9E6}")]
    public class SfcSecondLevelResolution : PELTELOR.ElreVia.Core.LanguageModel.ISecondLevelPlaceholderResolution2
    {
        /// <summary>
        /// Holds information about the resolution of library placeholders through SFC:
        /// "Placeholder" -> ("LibraryTitle", "LibraryVersion", "Company", "DefaultNamespace")
        /// </summary>
        internal static readonly System.Collections.Generic.Dictionary<string, System.Tuple<string, string, string, string>> s_dictResolutions =
            new System.Collections.Generic.Dictionary<string, System.Tuple<string, string, string, string>>
            {
                { "IecSfc", new System.Tuple<string, string, string, string>("IecSfc", "4.1.0.0", "System", "IecSfc") },
                { "Analyzation", new System.Tuple<string, string, string, string>("Analyzation", "4.1.0.0", "System", "Analyzation") }
            };

        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
        {
            stDefaultNamespace = null;
            stResolutionInfo = null;

            System.Tuple<string, string, string, string> libraryData;
            // The lookup is exact and case-sensitive, since the dictionary is built with the
            // default string comparer.
            if (s_dictResolutions.TryGetValue(stPlaceholderName, out libraryData))
            {
                stDefaultNamespace = libraryData.Item4;
                stResolutionInfo = string.Format(Strings.LibResolutionBySFC, GetType().Assembly.GetName().Version);

                string stLibrary = libraryData.Item1 + ", " + libraryData.Item2 + " (" + libraryData.Item3 + ")";

                // In certain applications the library IecSfc might not be available, 
                // or it is available but contains an overloaded SFC function, so that using the original library version would break the applications, see ST-47943
                // For this purpose, the placeholder $IecSfc can be mapped to another library using an OEM customization
                if (stPlaceholderName == "IecSfc" 
                    && APEnvironment.Engine.OEMCustomization.HasValue("SFC", "IecSfcPlaceholderLibrary")
                    && APEnvironment.Engine.OEMCustomization.HasValue("SFC", "IecSfcDefaultLibrary"))
                {
                    // Both OEM keys have to be present; the substitute string is then returned
                    // unchanged in place of the built reference, while the default namespace keeps
                    // the value from the table.
                    stLibrary = APEnvironment.Engine.OEMCustomization.GetStringValue("SFC", "IecSfcDefaultLibrary");
                    stResolutionInfo = string.Format(Strings.LibResolutionByOEMCustomization);
                }

                return stLibrary;
            }
            return null;
        }

        /// <summary>
        /// Overload for callers that do not need the resolution info text; it is discarded.
        /// </summary>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            string dummy;
            return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out dummy);
        }
    }
}
