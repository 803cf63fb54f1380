/*
 * Base for every documented item. The constructor reads reflection attributes from the passed
 * provider to fill in visibility, extension module name and explanation, the Since version, type
 * hints and obsolete data. Each concrete subclass supplies a Name and a ProcessElement step that
 * Root runs later. The class is opt-in, so only members marked JsonProperty are serialized, and Id
 * and Name come first through their negative Order values. Later sources can add data through
 * ConsiderAdditionalExtensionName and SetSince, which settle conflicts differently: a new
 * extension name replaces the old one, while the first Since value is kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class Element : IHaveUniqueId
    {
        [JsonProperty(Order = -1)]
        public abstract string Name { get; }

        internal abstract void ProcessElement();

        internal readonly Root Root;

        [JsonProperty(Order = -2)]
        public string Id { get; }

        /// <summary>
        /// info must not be null: CalculateVisibility and the extension search accept null, but the
        /// Since and Obsolete lookups call GetCustomAttributes on it directly.
        /// </summary>
        protected Element(Root root, string id, ICustomAttributeProvider info)
        {
            if (root == null)
                throw new ArgumentNullException(nameof(root));

            Id = id;
            this.Root = root;
            this.ExplicitVisibility = Root.CalculateVisibility(info);

            // Name and explanation come from one attribute, which may sit on the provider itself,
            // on an enclosing type, or on the assembly; blank values are left unset so the JSON
            // omits them.
            var extInfo = SearchExtensionNameAttribute(info);
            if (!String.IsNullOrWhiteSpace(extInfo?.ModuleName))
                ExtensionModuleName = extInfo.ModuleName;
            if (!String.IsNullOrWhiteSpace(extInfo?.Explanation))
                ExtensionModuleExplanation = extInfo.Explanation;

            string sinceValue = (info.GetCustomAttributes(typeof(VersionHintAttribute), false)
                .OfType<VersionHintAttribute>()
                .FirstOrDefault())?.Since;
            this.SetSince(sinceValue);

            // The backing field is passed by ref, so Root creates the set only when at least one
            // non-blank hint exists; otherwise TypeHints stays null and is left out of the JSON.
            root.ParseTypeHints(info, ref _typeHints);

            var obsolete = info
                .GetCustomAttributes(typeof(System.ObsoleteAttribute), false)
                .OfType<System.ObsoleteAttribute>()
                .FirstOrDefault();
            if (obsolete != null)
                Obsolete = new ObsoleteWrapperImpl(obsolete);
        }

        /// <summary>
        /// Unknown is the declared default, so with Ignore handling the property is written only
        /// when an attribute explicitly hides or includes the element.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(ExplicitVisibility.Unknown)]
        public ExplicitVisibility ExplicitVisibility { get; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ExtensionModuleName { get; private set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ExtensionModuleExplanation { get; private set; }

        /// <summary>
        /// Blank input never changes the current value. If a different non-blank name was already
        /// set, a warning is logged and the new name still wins: with "A" stored, passing "B" logs
        /// a warning and stores "B".
        /// </summary>
        internal void ConsiderAdditionalExtensionName(string additionalExtensionName)
        {
            if (String.IsNullOrWhiteSpace(additionalExtensionName))
                return;
            if (Equals(additionalExtensionName, this.ExtensionModuleName))  // also works with null
                return;
            if (!String.IsNullOrWhiteSpace(this.ExtensionModuleName))
            {
                Root.Log.Warning("Contradicting extension information about {0}: {1} vs {2}", this.Id,
                    additionalExtensionName, this.ExtensionModuleName);
            }
            this.ExtensionModuleName = additionalExtensionName;
        }

        /// <summary>
        /// Try to find a <see cref="ExtensionName"/> for the passed ICustomAttributeProvider.
        /// If none is found at this exact level, search the DeclaringType of a Type, and then the assembly.
        /// </summary>
        private static ExtensionName SearchExtensionNameAttribute(ICustomAttributeProvider info)
        {
            if (info == null)
                return null;
            var result = info.GetCustomAttributes(typeof(ExtensionName), false)
                .OfType<ExtensionName>()
                .FirstOrDefault();
            if (result != null)
                return result;

            // Only Type providers get fallbacks; for methods, properties or parameters only an
            // attribute placed directly on them counts. For a nested type, the recursion walks
            // outward through every enclosing type before it checks the assembly.
            if (info is Type type)
            {
                result = SearchExtensionNameAttribute(type.DeclaringType);
                if (result != null)
                    return result;
                
                if (type.IsGenericParameter)
                {
                    result = SearchExtensionNameAttribute(type.DeclaringMethod?.DeclaringType);
                    if (result != null)
                        return result;
                }

                result = SearchExtensionNameAttribute(type.Assembly);
                if (result != null)
                    return result;
            }

            return null;
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Since { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ObsoleteWrapperImpl Obsolete { get; private set; }

        /// <summary>
        /// The first non-blank Since wins. With "2.0" stored, passing "2.1" logs a warning and
        /// keeps "2.0", while passing "2.0" again or a blank value does nothing.
        /// </summary>
        internal void SetSince(string stSince)
        {
            if (String.IsNullOrWhiteSpace(stSince))
                return;
            if (StringComparer.Ordinal.Equals(stSince, this.Since))
                return;
            if (String.IsNullOrWhiteSpace(this.Since))
            {
                this.Since = stSince;
                return;
            }
            Root.Log.Warning("Contradicting Since values for element {0}: keeping {1}, ignoring {2}", this.Id, this.Since,
                stSince);
        }

        private ISet<string> _typeHints;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IEnumerable<string> TypeHints => this._typeHints;
    }
}
