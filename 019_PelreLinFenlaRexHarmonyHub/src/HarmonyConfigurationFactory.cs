/*
 * Creates Harmony extension configurations either by parsing a JSON file or from lists built in
 * code, plus patcher and patch entries. The entry methods take an enabled flag and a description,
 * storing the negated flag as Disabled and the description as the single ClassInfo item.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.FenlaRex.HarmonyHub
{
	[TypeGuid("{AE75B168-2FBF-470E-8611-EE093271169C}")]
	[SystemInterface("PelreLin.FenlaRex.HarmonyHub.HarmonyConfigurationParser")]
	public class HarmonyConfigurationFactory : IHarmonyConfigurationFactory
        {
            /// <summary>
            /// Version of this factory, separate from the version string written into the
            /// configuration format.
            /// </summary>
            readonly Version _version = new Version("1.0.0.0");
            public Version Version 
            { 
                get
                {
                    return _version;
                }
            }

            public IHarmonyExtensionConfiguration CreateHarmonyExtConfig( string configFile )
            {
                // A null, empty or missing path gives an empty configuration, in which every guid
                // reads as enabled.
                if (string.IsNullOrEmpty(configFile) || !File.Exists(configFile))
                        return new HarmonyExtensionConfiguration();

                try
                {
                    using (var fstream = new FileStream(configFile, FileMode.Open, FileAccess.Read))
                    {
                        using(var reader = new StreamReader(fstream))
                        {
                            // Newtonsoft writes the patchers and version into the private fields;
                            // the lookup caches stay empty until the first Find.
                            return JsonConvert.DeserializeObject<HarmonyExtensionConfiguration>(reader.ReadToEnd());
                        }
                    }
                }
                catch
                {
                    // Any read or parse failure, such as malformed JSON, also falls back to an
                    // empty configuration rather than throwing.
                    return new HarmonyExtensionConfiguration();
                }
            }
        
            public IHarmonyExtensionConfiguration CreateHarmonyExtConfig(IList<IHarmonyPatcherConfiguration> patcherList)
            {
                return new HarmonyExtensionConfiguration(patcherList);
            }

            public IHarmonyExtensionConfiguration CreateHarmonyExtConfig()
            {
                return new HarmonyExtensionConfiguration();
            }

            public IHarmonyPatcherConfiguration CreatePatcherConfig(string id, string description, bool enabled)
            {
                // Example: enabled true with description "x" yields Disabled false and ClassInfo
                // holding just "x".
                return (IHarmonyPatcherConfiguration) new HarmonyPatcherConfiguration(id, new List<string>(){description}, !enabled);
            }
            
            public IHarmonyPatcherConfiguration CreatePatcherConfig(string id, string description, bool enabled, IList<IHarmonyPatchConfiguration> patchList)
            {
                return (IHarmonyPatcherConfiguration) new HarmonyPatcherConfiguration(id, new List<string>(){description}, !enabled, patchList);
            }
            
            public IHarmonyPatchConfiguration CreatePatchConfig(string id, string description, bool enabled)
            {
                return (IHarmonyPatchConfiguration) new HarmonyPatchConfiguration(id, new List<string>(){description}, !enabled);
            }
        }
    }
