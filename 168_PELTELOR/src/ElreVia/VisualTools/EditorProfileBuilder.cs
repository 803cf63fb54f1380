/*
 * Builds a reduced profile from an existing one by copying the version constraints of a fixed set
 * of required plugins and of one compiler plugin. The compiler plugin is found by scanning the
 * plug-in cache for plugins whose version, as picked by the original profile, exposes a type
 * implementing _ICompilerVersionsProvider. Among those, the one with the highest four-part version
 * in its title wins, otherwise the first one found. Missing required plugins or no compiler plugin
 * raise InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

namespace PELTELOR.ElreVia.VisualTools
{
    internal class EditorProfileBuilder
    {
        /// <summary>
        /// Keys decide which constraints CreateProfile copies; the names are used only to fill the
        /// error message when a key has no constraint in the original profile.
        /// </summary>
        private static readonly Dictionary<Guid, string> s_requiredPlugins = new Dictionary<Guid, string>
        {
            {new Guid("06F73429-A723-4F3C-9B49-1B8CE52A0486"), "Online Manager"},
            {new Guid("107B569D-C9C3-4EE0-A26B-F5B5B72CA878"), "Undo Manager"},
            {new Guid("26D33842-24F3-4C11-A54F-7238896EE99B"), "Image pool"},
            {new Guid("2A785A6D-F546-47d1-9107-6BCAA0F232CF"), "Device Object"},
            {new Guid("2E2AFE5C-2034-4888-8939-1DE7EEDA0839"), "MessageService"},
            {new Guid("30FBD6BB-13D1-407C-985E-DF09DD731941"), "Visualization Styles"},
            {new Guid("4E5BFA8E-D548-4012-B62E-739FBFB4B9E7"), "Language Model Manager Legacy"},
            {new Guid("56184F7C-712C-49CA-B23C-CB85F35E8C54"), "Object Manager"},
            {new Guid("56719006-DA81-45DD-8EDB-C0DB99178F38"), "Online Commands"},
            {new Guid("5D6CB671-A13F-45EE-83AF-637912133704"), "Binary Archive"},
            {new Guid("63CC50C1-AABF-4CA8-9654-B3822C231126"), "XML Archive"},
            {new Guid("66F42804-6B4F-4457-9BC3-DCE709C2FB72"), "Library Manager Object"},
            {new Guid("8F33458B-B754-4AE7-B805-7E841C23781A"), "Message Storage"},
            {new Guid("AF94EC5A-FD92-418E-A791-B97B58A72A07"), "Option Storage"},
            {new Guid("AFCD5446-4914-4FE7-BB78-9BFFEB70FD17"), "Visualization object"},
            {new Guid("C0C95D25-7D59-431E-A9F4-2CAEB961F812"), "Visualelement Repository"},
            {new Guid("D1A72F78-4813-48A1-86D0-91334865F04F"), "Visualization element"},
            {new Guid("D4407F2E-9379-4C1B-8884-BBA7A5E8185F"), "Engine"},
            {new Guid("D958E5E6-9F53-4236-870F-48CBBC13FD48"), "ComponentModelWin"},
            {new Guid("EcD4C69A-8FA6-43B0-89BA-9225D5D8354C"), "ComponentModel"},
            {new Guid("F0B1693D-58CA-4EF3-A79F-D3CB923FF030"), "Language Model Manager"},
            {new Guid("63d6ec35-36ac-42c6-b7cd-e465aed24c51"), "Environment"},
        };
        private readonly Profile _orgProfile;

        /// <summary>
        /// The profile is looked up by name through the component manager before the chained
        /// constructor runs, so the name assertion runs only after that lookup.
        /// </summary>
        internal EditorProfileBuilder(string profileName)
            : this(ComponentManager.Singleton.ProfileList.GetProfile(profileName))
        {
            Debug.Assert(!string.IsNullOrEmpty(profileName), "!string.IsNullOrEmpty(profileName)");
        }

        internal EditorProfileBuilder(Profile profile)
        {
            Debug.Assert(profile != null, "profile != null");
            _orgProfile = profile;
        }

        /// <summary>
        /// A fresh profile receives only the copied constraints; the first required plugin without
        /// a constraint aborts the build, so no partial profile is ever returned.
        /// </summary>
        internal Profile CreateProfile()
        {
            var profile = new Profile();
            foreach (Guid pluginGuid in s_requiredPlugins.Keys)
            {
                var versionConstraint = _orgProfile.GetVersionConstraint(pluginGuid);
                if (versionConstraint != null)
                {
                    profile.SetVersionConstraint(pluginGuid, versionConstraint);
                }
                else
                {
                    throw new InvalidOperationException(string.Format(Resources.PluginMissingInProfile, s_requiredPlugins[pluginGuid]));
                }
            }
            // CollectCompilerPlugins yields only plugins that have a constraint in the original
            // profile, which is why the constraint fetched below is expected to be non-null.
            Guid compilerPluginGuid = GetCompilerPluginGuid(_orgProfile);
            Debug.Assert(compilerPluginGuid != Guid.Empty, "compilerPluginGuid != Guid.Empty");
            VersionConstraint versionConstraint1 = _orgProfile.GetVersionConstraint(compilerPluginGuid);
            Debug.Assert(versionConstraint1 != null, "versionConstraint != null");
            profile.SetVersionConstraint(compilerPluginGuid, versionConstraint1);
            return profile;
        }

        private Guid GetCompilerPluginGuid(Profile orgProfile)
        {
            IEnumerable<PlugInInformation> compilerPlugins = CollectCompilerPlugins(orgProfile);
            if (!compilerPlugins.Any())
            {
                throw new InvalidOperationException(Resources.CompilerPluginNotFound);
            }
            PlugInInformation newestPlugin = TryChooseNewest(compilerPlugins);
            // Falls back to the first collected plugin when no title yields a parsable version.
            return (newestPlugin != null) ? newestPlugin.Name.Guid : compilerPlugins.First().Name.Guid;
        }

        private PlugInInformation TryChooseNewest(IEnumerable<PlugInInformation> compilerPlugins)
        {
            return compilerPlugins.Where(plugin => TryExtractVersion(plugin) != null).OrderByDescending(plugin => TryExtractVersion(plugin)).FirstOrDefault();
        }

        private Version TryExtractVersion(PlugInInformation plugin)
        {
            Debug.Assert(plugin != null, "plugin != null");
            // Group 1 captures a run of four dot-separated numbers from the title; when there is
            // none or TryParse fails, the out value stays null and null is returned.
            var regex1 = new Regex(@".*(\d+\.\d+\.\d+\.\d+).*");
            var match = regex1.Match(plugin.Title);
            if (match == null)
            {
                return null;
            }
            if (match.Groups.Count < 2)
            {
                return null;
            }
            Version.TryParse(match.Groups[1].Value, out Version version);
            return version;
        }

        /// <summary>
        /// Lazy iterator: each enumeration by Any, Where or First in the caller scans the plug-in
        /// cache again.
        /// </summary>
        private IEnumerable<PlugInInformation> CollectCompilerPlugins(Profile orgProfile)
        {
            PlugInCache plugInCache = ComponentManager.Singleton.PlugInCache;
            foreach (Guid pluginGuid in plugInCache.GetPlugInsFast())
            {
                IEnumerable<Version> versions = plugInCache.GetPlugInVersionsFast(pluginGuid);
                var versionConstraint = orgProfile.GetVersionConstraint(pluginGuid);
                if (versionConstraint != null)
                {
                    // Picks, from the versions in the cache, the one the original profile's
                    // constraint selects; plugins with no such version are skipped.
                    Version profileVersion = versionConstraint.FindVersionFast(versions);
                    if (profileVersion != null)
                    {
                        foreach (PlugInInformation plugin in versions.Where(version => version == profileVersion).Select(version => plugInCache.GetPlugInInformation(new PlugInName(pluginGuid, version))))
                        {
                            // A plugin qualifies when any of its type infos lists the full name of
                            // _ICompilerVersionsProvider among its interface types.
                            if (plugin.TypeInfosFast.Any(ti => ti.ItfTypesFast.Contains(typeof(_ICompilerVersionsProvider).FullName)))
                            {
                                yield return plugin;
                            }
                        }
                    }
                }
            }
        }
    }
}
