/*
 * Models the JSON Harmony configuration: an extension holds patchers, each patcher holds patches,
 * and every level has an id and a disabled flag. Newtonsoft fills the private list fields
 * directly, while the constructors go through the DiaPatchers setters. Lookups by guid go through
 * per-object dictionaries built on first use, so IsDisabled on the extension finds the owning
 * patcher and then asks it whether the id, or the patch under it, is switched off.
 */
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Core.Components;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HarmonyHub
{
    public class HarmonyExtensionConfiguration : IHarmonyExtensionConfiguration
    {
        const string FORMAT_VERSION = "1.0.0.0";

        public HarmonyExtensionConfiguration()
        {
            _version = FORMAT_VERSION;
        }

        public HarmonyExtensionConfiguration(IList<IHarmonyPatcherConfiguration> patcherList) : this()
        {
            DiaPatchers = patcherList;
        }

        /// <summary>
        /// Unknown guids and a configuration without a patchers list both count as enabled.
        /// </summary>
        public bool IsDisabled(Guid patchGuid)
        {
            if (_lorleriaPatchers == null)
                return false;

            var patcher = Find(patchGuid);
            return patcher == null ? false : patcher.IsDisabled(patchGuid);
        }

        public IHarmonyPatcherConfiguration Find(Guid patchGuid)
        {
            // An empty cache means it was never built, which is the case after deserialization
            // because the list field is set without the setter; a configuration whose patchers
            // yield no entries rebuilds on every call.
            if (!_patcherCache.Any())
            {
                InitializeCache();
            }

            if (_patcherCache.ContainsKey(patchGuid))
            {
                return _patcherCache[patchGuid];
            }
            return null;
        }

        #region Json Serialization
        [JsonProperty("version")]
        public string Version
        {
            get
            {
                if (string.IsNullOrEmpty(_version))
                    _version = FORMAT_VERSION;
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// Stays null when the JSON has no patchers key; the getters treat null as an empty list.
        /// </summary>
        [JsonProperty("patchers")]
        List<HarmonyPatcherConfiguration> _lorleriaPatchers = null;

        [JsonIgnore]
        public IEnumerable<IHarmonyPatcherConfiguration> DiaPatchers
        {
            get
            {
                return _lorleriaPatchers == null ? new List<HarmonyPatcherConfiguration>() : _lorleriaPatchers.Select(patch => (HarmonyPatcherConfiguration)patch);
            }

            private set
            {
                // Items that are not HarmonyPatcherConfiguration become null entries.
                var patchList = value.Select(patch => patch as HarmonyPatcherConfiguration);
                _lorleriaPatchers = new List<HarmonyPatcherConfiguration>(patchList);
                InitializeCache();
            }
        }
        #endregion Json Serialization
        /// <summary>
        /// Maps the patcher's own id and every nested patch id to the patcher, so one lookup
        /// resolves either kind. On duplicate guids the first entry wins, and an id that is not a
        /// valid guid string makes the Guid constructor throw. Example: patcher A with patches B
        /// and C gives keys A, B and C, all pointing to A.
        /// </summary>
        void InitializeCache()
        {
            _patcherCache.Clear();
            if (_lorleriaPatchers == null)
                return;
            foreach(HarmonyPatcherConfiguration patcher in _lorleriaPatchers)
            {
                Guid guid = new Guid(patcher.Id);
                if (!_patcherCache.ContainsKey(guid))
                    _patcherCache[guid] = patcher;

                foreach (IHarmonyPatchConfiguration patch in patcher.DiaPatches)
                {
                    guid = new Guid(patch.Id);
                    if (!_patcherCache.ContainsKey(guid))
                        _patcherCache[guid] = patcher;
                }
            }
        }

        #region Json Serialization
        [JsonIgnore]
        string _version = null;
        #endregion Json Serialization

        [JsonIgnore]
        Dictionary<Guid, IHarmonyPatcherConfiguration> _patcherCache = new Dictionary<Guid, IHarmonyPatcherConfiguration>();
    }

    /// <summary>
    /// Implements both interfaces, so a patcher can also be handled as a patch with the same id,
    /// class info and disabled flag.
    /// </summary>
    public class HarmonyPatcherConfiguration : IHarmonyPatcherConfiguration, IHarmonyPatchConfiguration
    {
        #region Json Serialization
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("classInfo")]
        List<string> _classInfo = null;

        [JsonIgnore]
        public IList<string> ClassInfo { get { return _classInfo; }  }

        [JsonProperty("disabled")]
        public bool Disabled { get; set; }

        [JsonProperty("patches")]
        List<HarmonyPatchConfiguration> _lorleriaPatches = null;

        [JsonIgnore]
        public IEnumerable<IHarmonyPatchConfiguration> DiaPatches
        {
            get
            {
                return _lorleriaPatches == null ? new List<IHarmonyPatchConfiguration>(): _lorleriaPatches.Select(patch => (IHarmonyPatchConfiguration) patch);
            }
            private set
            {
                var patchList = value.Select(patch => patch as HarmonyPatchConfiguration);
                _lorleriaPatches = new List<HarmonyPatchConfiguration>(patchList);
                InitializeCache();
            }
        }
        #endregion Json Serialization

        /// <summary>
        /// Maps each nested patch id to its patch, keeping the first of any duplicate guids.
        /// </summary>
        void InitializeCache()
        {
            _patcherCache.Clear();
            foreach (HarmonyPatchConfiguration patch in _lorleriaPatches)
            {
                Guid guid = new Guid(patch.Id);
                if (!_patcherCache.ContainsKey(guid))
                    _patcherCache[guid] = patch;
            }
        }

        #region Constructors
        public HarmonyPatcherConfiguration()
        {
        }

        public HarmonyPatcherConfiguration(string id, IList<string> clsInfo, bool disabled)
        {
            Id = id;
            _classInfo = new List<string>(clsInfo);
            Disabled= disabled;
        }

        public HarmonyPatcherConfiguration(string id, IList<string> clsInfo, bool disabled, IList<IHarmonyPatchConfiguration> patchList)
            : this(id, clsInfo, disabled)
        {
            DiaPatches = patchList;
        }
        #endregion Constructors

        /// <summary>
        /// The guid is compared as text in its default hyphenated form without braces, ignoring
        /// case, so an Id stored with braces does not match here.
        /// </summary>
        public bool IsDisabled(Guid patchGuid)
        {
            // Check if I am the patcher
            if (Id.Equals(patchGuid.ToString(), StringComparison.OrdinalIgnoreCase))
                return this.Disabled;

            // Check nested patches.
            if (_lorleriaPatches == null)
                return false;

            var patch = Find(patchGuid);
            if (patch == null)
                return false;

            // A nested patch counts as disabled if either it or its patcher is: Disabled false
            // with patch.Disabled true gives true, and Disabled true gives true for every known
            // patch.
            return Disabled || patch.Disabled;
        }

        /// <summary>
        /// Returns null for unknown guids; the patcher's own id is not in this cache.
        /// </summary>
        public IHarmonyPatchConfiguration Find(Guid patchGuid)
        {
            if (!_patcherCache.Any())
            {
                InitializeCache();
            }

            if (_patcherCache.ContainsKey(patchGuid))
            {
                return _patcherCache[patchGuid];
            }
            return null;
        }

        #region Json Serialization
        /// <summary>
        /// Keyed by patch guid; filled by InitializeCache and rebuilt whenever it is empty at
        /// lookup.
        /// </summary>
        [JsonIgnore]
        Dictionary<Guid, IHarmonyPatchConfiguration> _patcherCache = new Dictionary<Guid, IHarmonyPatchConfiguration>();

        #endregion Json Serialization
    }

    /// <summary>
    /// Leaf entry with no nested items; ClassInfo stays null unless the three-argument constructor
    /// is used.
    /// </summary>
    public class HarmonyPatchConfiguration : IHarmonyPatchConfiguration
    {
        #region Json Serialization
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("classInfo")]
        List<string> _classInfo = null;

        [JsonIgnore]
        public IList<string> ClassInfo { get { return _classInfo; } }

        [JsonProperty("disabled")]
        public bool Disabled { get; set; }

        #endregion Json Serialization

        #region Constructors
        public HarmonyPatchConfiguration()
        {
        }

        public HarmonyPatchConfiguration(string id, IList<string> clsInfo, bool disabled)
        {
            Id = id;
            _classInfo = new List<string>(clsInfo);
            Disabled = disabled;
        }
        #endregion Constructors
    }
}
