/*
 * Shapes the JSON override data: entries that name a target member by plugin, namespace and name
 * or metadata token, each with replacement strings per language.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch
{
    public class ResourceConfig
    {
        /// <summary>
        /// Starts empty, so JSON without this key still yields a non-null list.
        /// </summary>
        [JsonProperty("modifiedstrings")]
        public List<ResourceManagerItem> ModifiedStrings { get; set; } = new List<ResourceManagerItem>();
    }

    public class ResourceManagerItem
    {
        [JsonProperty("pluginname")]
        public string PluginName { get; set; }

        [JsonProperty("namespace")]
        public string Namespace { get; set; }

        [JsonProperty("methodname")]
        public string Methodname { get; set; }

        /// <summary>
        /// Kept as text, so it must match the token's decimal ToString form.
        /// </summary>
        [JsonProperty("metadatatoken")]
        public string MetadataToken { get; set; }

        [JsonProperty("culture")]
        public List<LanguageItem> Culture { get; set; } = new List<LanguageItem>();
    }

    public class LanguageItem
    {
        /// <summary>
        /// Matched against the UI culture's two-letter ISO language name, for example "de".
        /// </summary>
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("string")]
        public string String { get; set; }
    }
}
