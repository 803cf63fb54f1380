// Stand-in half of the host's device object plug-in (type StringTable): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The localized texts of a device's parameters, by namespace, language and identifier.</summary>
    internal class StringTable : IStringTable3
    {
        private sealed class StringRef : IStringRef
        {
            public StringRef(string stNamespace, string stIdentifier, string stDefault)
            {
                Namespace = stNamespace;
                Identifier = stIdentifier;
                Default = stDefault;
            }

            public string Namespace { get; }

            public string Identifier { get; }

            public string Default { get; }
        }

        readonly Dictionary<Tuple<string, string, string>, string> _strings = new Dictionary<Tuple<string, string, string>, string>();

        /// <summary>The text in the current UI language; the default text when the table has none.</summary>
        public bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue)
        {
            return ResolveString(stNamespace, System.Globalization.CultureInfo.CurrentUICulture.Name, stIdentifier, stDefault, out stValue);
        }

        public bool ResolveString(string stNamespace, string stLanguage, string stIdentifier, string stDefault, out string stValue)
        {
            if (_strings.TryGetValue(Tuple.Create(stNamespace ?? string.Empty, stLanguage ?? string.Empty, stIdentifier ?? string.Empty), out stValue))
                return true;
            stValue = stDefault;
            return false;
        }

        public void AddLocalizedString(string stNamespace, string stLanguage, string stIdentifier, string stValue)
        {
            _strings[Tuple.Create(stNamespace ?? string.Empty, stLanguage ?? string.Empty, stIdentifier ?? string.Empty)] = stValue;
        }

        public void RemoveLocalizedString(string stNamespace, string stLanguage, string stIdentifier)
        {
            _strings.Remove(Tuple.Create(stNamespace ?? string.Empty, stLanguage ?? string.Empty, stIdentifier ?? string.Empty));
        }

        /// <summary>A reference to a text of the table; the default text stands for it in every language the table lacks.</summary>
        public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault)
        {
            return new StringRef(stNamespace, stIdentifier, stDefault);
        }
    }
}
