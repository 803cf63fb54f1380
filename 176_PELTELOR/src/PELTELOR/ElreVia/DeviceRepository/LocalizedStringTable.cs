using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Reference to a localized string, split into namespace and identifier, with a fallback
    /// default text.
    /// </summary>
    internal class StringRef : IStringRef
    {
        /// <summary>
        /// Identifier for the namespace where this stringref is defined.
        /// </summary>
        private string _stNamespace;

        /// <summary>
        /// Identifier that uniquely identifies this stringref within its namespace
        /// </summary>
        private string _stIdentifier;

        /// <summary>
        /// Default value that is used for this stringref, when no value for the
        /// current language and namespace was defined.
        /// </summary>
        private string _stDefault;

        /// <summary>
        /// Internal Create method, creates a new stringref from the given parameters.
        /// </summary>
        internal StringRef(string stNamespace, string stIdentifier, string stDefault)
        {
            _stNamespace = String.Intern(stNamespace);
            _stIdentifier = String.Intern(stIdentifier);
            _stDefault = String.Intern(stDefault);
        }

        private static readonly char[] NAMESPACE_DELIMITER = new char[] { ':' };
        /// <summary>
        /// Create a stringref out of a repository file.
        /// </summary>
        /// <param name="reader"></param>
        internal StringRef(XmlReader reader)
        {
            Debug.Assert(reader.NodeType == XmlNodeType.Element);

            // parse name attribute of stringref
            string name = reader.GetAttribute("name").Replace(" ", "_");
            if (!XmlReader.IsNameToken(name))
                throw new XmlException(
                    String.Format("StringRef at node <{0}> does not match NMTOKEN", reader.Name));

            // Exactly one colon is required: "ns:id" is valid, "id" and "a:b:c" are rejected.
            string[] tokens = name.Split(NAMESPACE_DELIMITER);
            if (tokens.Length != 2)
                throw new XmlException(
                    String.Format("Invalid StringRef at node <{0}>", reader.Name));

            _stNamespace = string.Intern(tokens[0]);
            _stIdentifier = string.Intern(tokens[1]);

            // parse default element directly from its text contents,
            // this moves the reader position past the element.
            _stDefault = String.Intern(reader.ReadElementString());
        }

        /// <summary>
        /// Get the default value for this stringref.
        /// </summary>
        public string Default
        {
            get { return _stDefault; }
        }

        /// <summary>
        /// Get the namespace of this stringref.
        /// </summary>
        public string Namespace
        {
            get { return _stNamespace; }
        }

        /// <summary>
        /// Get the identifier of this stringref.
        /// </summary>
        public string Identifier
        {
            get { return _stIdentifier; }
        }
    }

    /// <summary>
    /// Internal class to store preprocessed language string lookup keys
    /// to boost string localization performance.
    /// </summary>
    internal class LangRefKey
    {
        internal LangRefKey() { }
        /// <summary>
        /// The caller must pass the same XOR of identifier, namespace and language hashes as the
        /// three-argument constructor, or lookups will miss.
        /// </summary>
        internal LangRefKey(string stNamespace, string stIdentifier, string stLang, int hashCode)
        {
            this._stNamespace = stNamespace;
            this._stIdentifier = stIdentifier;
            this._stLang = stLang;
            this._hashCode = hashCode;
        }


        internal LangRefKey(string stNamespace, string stIdentifier, string stLang)
        {
            this._stNamespace = stNamespace;
            this._stIdentifier = stIdentifier;
            this._stLang = stLang;
            this._hashCode = stIdentifier.GetHashCode()
                ^ stNamespace.GetHashCode()
                ^ stLang.GetHashCode();
        }

        internal void Init(string stNamespace, string stIdentifier, string stLang, int hashCode)
        {
            this._stNamespace = stNamespace;
            this._stIdentifier = stIdentifier;
            this._stLang = stLang;
            this._hashCode = hashCode;
        }

        /// <summary>
        /// Uses ordinal string equality on all three parts; the cached hash is trusted as given.
        /// </summary>
        internal class EqualityComparer : System.Collections.Generic.IEqualityComparer<LangRefKey>
        {
            #region IEqualityComparer<LangRefKey> Members

            public bool Equals(LangRefKey x, LangRefKey y)
            {
                if (x == y)
                { 
                    return true;
                }
                return string.Equals(x._stIdentifier, y._stIdentifier) 
                    && string.Equals(x._stNamespace, y._stNamespace) 
                    && string.Equals(x._stLang, y._stLang);
            }

            public int GetHashCode(LangRefKey key)
            {
                return key._hashCode;
            }

            #endregion
        }

        internal string _stNamespace;
        internal string _stIdentifier;
        internal string _stLang;
        internal int _hashCode;
    }

    /// <summary>
    /// Internal class to store multi-lingual string resource bundles. Instances of this
    /// class are normally created by a <see cref="DeviceRepository"/> for each
    /// device profile stored in the repository.
    /// </summary>
    internal class LocalizedStringTable : IStringTable4
    {
        private CultureInfo currentCultureInfo;

        private int defaultLangHashCode;        // current default language hashcode
        private int currentNamespaceHashCode;   // current namesasace hashcode

        /// <summary>
        /// Keys are normalized to lower case, and languages without a region are stored doubled
        /// (for example "de" as "de-de").
        /// </summary>
        private LDictionary<LangRefKey, string> _dict = new LDictionary<LangRefKey, string>(new LangRefKey.EqualityComparer());

        private string defaultLang = string.Empty;          // current default language
        private string currentNamespace = string.Empty;     // current namespace

        /// <summary>
        /// One shared key reused by every lookup, so ResolveString must not run on several threads
        /// at once.
        /// </summary>
        private LangRefKey searchKey = new LangRefKey();    // preallocated key instance to boost lookups
        /// <summary>
        /// Base constructor.
        /// </summary>
        internal LocalizedStringTable()
        {
            currentCultureInfo = Thread.CurrentThread.CurrentUICulture;
            // UI culture "de" becomes default key "de-de"; "en-GB" becomes "en-gb".
            defaultLang = GetLanguageKey(currentCultureInfo.Name);
            defaultLangHashCode = defaultLang.GetHashCode();
        }
        /// <summary>
        /// Get a string for the passed stringRef using the current culture setting of the 
        /// current thread to resolve the string from the string table.
        /// </summary>
        /// <param name="stringRef">the stringref to be obtained</param>
        /// <returns>A string matching the requested culture if an appropriate string
        /// was found. Else the default value of the stringref.</returns>
        internal string GetString(StringRef stringRef)
        {
            if (stringRef == null)
                return string.Empty;

            string s;
            ResolveString(stringRef.Namespace, stringRef.Identifier, stringRef.Default, out s);
            return s;
        }

        #region IStringTable methods
        /// <summary>
        /// Interface method of <see cref="IStringTable"/>. Resolves this string table for
        /// the current locale.
        /// </summary>
        /// <param name="stNamespace">The namespace of the requested string.</param>
        /// <param name="stIdentifier">The identifier of the requested string within its namespace.</param>
        /// <param name="stDefault">The value returned if no appropriate string was found.</param>
        /// <param name="stValue">
        /// Out parameter that indicates the string value that was resolved. The default value
        /// is returned, if no appropriate string for the current locale was found.
        /// </param>
        /// <returns></returns>
        public bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue)
        {
            return ResolveString(stNamespace, this.defaultLang, stIdentifier, stDefault, out stValue);
        }

        /// <summary>
        /// Interface method of <see cref="IStringTable"/>. Resolves this string table for
        /// the given language.
        /// </summary>
        /// <param name="stNamespace">The namespace of the requested string.</param>
        /// <param name="stLanguage">The requested language; the default language is used if empty.</param>
        /// <param name="stIdentifier">The identifier of the requested string within its namespace.</param>
        /// <param name="stDefault">The value returned if no appropriate string was found.</param>
        /// <param name="stValue">
        /// Out parameter that indicates the string value that was resolved. The default value
        /// is returned, if no appropriate string for the language was found.
        /// </param>
        /// <returns></returns>
        public bool ResolveString(string stNamespace, string stLanguage, string stIdentifier, string stDefault, out string stValue)
        {
            // Lower-cased to match how keys are stored; stored keys are lower case as well.
            if(!String.IsNullOrEmpty(stLanguage))
                // make sure we have a invariant language string id
                stLanguage = stLanguage.ToLowerInvariant();

            if (String.IsNullOrEmpty(stNamespace) ||
                String.IsNullOrEmpty(stIdentifier))
            {
                stValue = stDefault;
                return false;
            }

            int locHashCode = defaultLangHashCode;

            // optimize lookup by pre-calculating all hashcodes
            if (!String.Equals(currentNamespace, stNamespace))
            {
                currentNamespaceHashCode = stNamespace.GetHashCode();
                currentNamespace = stNamespace;
            }

            // An empty language, or one equal to the default, reuses the precomputed default
            // language hash.
            if (!String.IsNullOrEmpty(stLanguage) && !String.Equals(defaultLang, stLanguage))
            {
                // language specified
                locHashCode = stLanguage.GetHashCode();
            }
            else
            {
                // fall back to default language
                stLanguage = defaultLang;
            }

            stValue = String.Empty;

            int intKeyCalc      = stIdentifier.GetHashCode() ^ currentNamespaceHashCode;
            int hashCode        = intKeyCalc ^ locHashCode;
            searchKey.Init(stNamespace, stIdentifier, stLanguage, hashCode);

            // first try exact match
            if (_dict.TryGetValue(searchKey, out stValue))
            {
                return true;
            }
            else
            {
                // Fallback chain. For "de-at": exact "de-at", then "de", then "de-de". For "de":
                // exact "de", then "de-de".
                string[] splitted = stLanguage.Split(new char[]{'-'});
                int length = splitted.Length;

                if(length == 1)
                {
                    string modifiedLang = splitted[0] + "-" + splitted[0];
                    hashCode                = intKeyCalc ^ modifiedLang.GetHashCode();
                    searchKey.Init(stNamespace, stIdentifier, modifiedLang, hashCode);

                    if (_dict.TryGetValue(searchKey, out stValue))
                    {
                        return true;
                    }
                }
                else if(length == 2)
                {
                    // Neutral culture fall back
                    stLanguage = splitted[0];
                    hashCode = intKeyCalc ^ stLanguage.GetHashCode();
                    searchKey.Init(stNamespace, stIdentifier, stLanguage, hashCode);
                    if (_dict.TryGetValue(searchKey, out stValue))
                    {
                        return true;
                    }

                    // simulated neutral culture fall back (e.g. "de-de")
                    if (splitted[0] != splitted[1])
                    {
                        stLanguage = splitted[0] + "-" + splitted[0];
                        hashCode = intKeyCalc ^ stLanguage.GetHashCode();
                        searchKey.Init(stNamespace, stIdentifier, stLanguage, hashCode);
                        if (_dict.TryGetValue(searchKey, out stValue))
                        {
                            return true;
                        }
                    }
                }
            }
            // No match: the caller's default is returned and false signals that no table entry was
            // found.
            stValue = stDefault;
            return false;
        }

        /// <summary>
        /// Helper method that normalizes a given languages identification string
        /// by making it invariant (therefore comparable and unique) and ensuring, that
        /// it is a specific, neutral culture combination (i.e., splitted neutral culture string + "-" + neutral culture string).
        /// E.g. returns "de-de" for the passed string "de" and "en-gb" for the passed string "en-gb"(regardless whether it
        /// is a valid culture name or not). 
        /// (This is a heuristic, but sufficient because of our fall back strategy during resolution.)
        /// </summary>
        /// <param name="stLanguage"></param>
        /// <returns></returns>
        private static string GetLanguageKey(string stLanguage)
        {
            string stExtendedLanguage = string.Empty;
            if (!stLanguage.Contains("-"))
            {
                stExtendedLanguage = string.Concat(stLanguage + "-" + stLanguage);
            }
            else
            { 
                stExtendedLanguage = stLanguage;
            }
            stExtendedLanguage = String.Intern(stExtendedLanguage.ToLowerInvariant());
            return stExtendedLanguage;
        }

        /// <summary>
        /// Reads a string table for one namespace from the given reader and adds its
        /// strings to this string table.
        /// </summary>
        /// <param name="reader">
        /// A reader object positioned on the string table element.
        /// </param>
        /// <param name="bAllLanguages">
        /// Indicates whether we should read all languages or just the best matching one.
        /// </param>
        internal void AddStringTable(XmlReader reader, bool bAllLanguages)
        {
            LList<LList<System.Tuple<string, string>>> localStringTables = new LList<LList<Tuple<string, string>>>();
            LList<LList<System.Tuple<string, string>>> langStringTables = new LList<LList<Tuple<string, string>>>();
            LList<string> langs = new LList<string>();
            string stNameSpace;
            stNameSpace = reader.GetAttribute("namespace");
            if (string.IsNullOrEmpty(stNameSpace))
            {
                return;
            }
            stNameSpace = string.Intern(stNameSpace);
            int intNameSpaceHash = stNameSpace.GetHashCode();
            
            CultureInfo parentCultureInfo = null;
            // A specific culture such as "de-DE" has a parent such as "de"; neutral cultures keep
            // none. The default language below follows the chosen language, not this parent.
            if (!currentCultureInfo.IsNeutralCulture)
            {
                parentCultureInfo = currentCultureInfo.Parent;
            }
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
                {
                    if (reader.NodeType == XmlNodeType.Element
                        && reader.Name == "Language")
                    {
                        var tmpLang = reader.GetAttribute("lang").ToLowerInvariant();
                        
                        // In single-language mode a language block is kept only if it fits the
                        // current culture or is English ("en" or "en-en"); others are skipped
                        // unread.
                        if (!bAllLanguages)
                        {
                            // we want only one language for the local string table
                            string stBestLanguage = GetBestFittingLanguage(currentCultureInfo, 
                                new LList<string>() { tmpLang});

                            if (string.IsNullOrEmpty(stBestLanguage)
                                // last chance but not in en-en rep 
                                && (!tmpLang.Equals("en") && !tmpLang.Equals("en-en")))
                            {
                                reader.Skip();
                                continue;
                            }
                        }
                        

                        // langs and localStringTables are appended together, so index i in one
                        // matches index i in the other.
                        langs.Add(tmpLang);

                        {
                            var localSubTable = new LList<Tuple<string, string>>();
                            
                            localStringTables.Add(localSubTable);

                            bool bEmptyLanguage = reader.IsEmptyElement;
                            reader.Read();
                            while (!bEmptyLanguage && reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
                            {
                                if (reader.NodeType == XmlNodeType.Element
                                    && reader.Name == "String")
                                {
                                    // A bad String element is logged and dropped instead of
                                    // aborting the whole table.
                                    try
                                    {
                                        var identify = reader.GetAttribute("identifier");
                                        if (identify != null)
                                        {
                                            identify = string.Intern(identify);

                                            {
                                                var strval = reader.ReadElementContentAsString().Trim();

                                                // add string with key, value
                                                localSubTable.Add(new Tuple<string, string>(identify, strval));
                                            }
                                        }
                                        else
                                            reader.ReadElementContentAsString();
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Diagnostics.Debug.WriteLine(ex);
                                    }
                                }
                                else
                                    reader.Skip();
                            }
                            // Steps past the closing Language element.
                            if (!bEmptyLanguage)
                                reader.Read();
                        }
                    }
                    else
                        reader.Skip();
                }
            }

            //move to next node
            reader.Read();

            // Of the kept languages only the best one is stored; English is the last fallback when
            // nothing fits the culture.
            if (!bAllLanguages)
            {
                // store given validated, compatible, best fitting culture as default language
                string stBestLanguage = GetBestFittingLanguage(currentCultureInfo, langs);

                // Last chance: test whether an english representation is available
                if (String.IsNullOrEmpty(stBestLanguage))
                {
                    if (langs.Contains("en"))
                        stBestLanguage = "en";
                    else if (langs.Contains("en-en"))
                        stBestLanguage = "en-en";
                }

                int nImageIndex = langs.IndexOf(stBestLanguage);

                langs.Clear();

                if (nImageIndex >= 0)
                {
                    langStringTables = new LList<LList<Tuple<string, string>>>();
                    langStringTables.Add(localStringTables[nImageIndex]);
                    langs.Add(stBestLanguage);

                    // When the chosen language is not the exact UI culture, the default language
                    // switches to the chosen language's key, so current-culture lookups hit the
                    // stored fallback (for UI "de-AT" and chosen "de", default becomes "de-de";
                    // with English as the last fallback, "en-en").
                    if (!stBestLanguage.Equals(currentCultureInfo.Name, StringComparison.InvariantCultureIgnoreCase))
                    {    
                        // Change Default-Language of string table
                        defaultLang = GetLanguageKey(stBestLanguage);
                        defaultLangHashCode = defaultLang.GetHashCode();
                    }
                }
            }
            else
            {
                langStringTables = localStringTables;
            }
            
            // loop over all list of localized strings
            for (int i = 0; i < langs.Count; ++i)
            {
                // create normalized language key out of languages validated string tables
                string stLanguageKey = GetLanguageKey(langs[i]);
                
                // loop over all string definitions for a given language
                LList<Tuple<string, string>> langStringTable = langStringTables[i];
                int intLangHash = stLanguageKey.GetHashCode();

                for (int j = 0; j < langStringTable.Count; ++j)
                {
                    string stStringIdentifier = langStringTable[j].Item1;
                    string stStringValue = langStringTable[j].Item2;

                    int tmpKeyHash = stStringIdentifier.GetHashCode();
                    // Hash built the same way as in ResolveString, identifier XOR namespace XOR
                    // language, so stored keys and search keys agree.
                    int hashCode = tmpKeyHash ^ intNameSpaceHash ^ intLangHash;
                    LangRefKey key = new LangRefKey(stNameSpace, stStringIdentifier, stLanguageKey, hashCode);
                    
                    // Later tables for the same namespace, identifier and language overwrite
                    // earlier values.
                    _dict[key] = stStringValue; // replace value if it exists
                }
            }
        }

        /// <summary>
        /// Helper to obtain a language from an array of languages that 
        /// best matches the given <see cref="CultureInfo"/>
        /// </summary>
        /// <param name="cultureinfo">a CultureInfo from which is culture is searched</param>
        /// <param name="Languages">a string array of possible cultures</param>
        /// <returns>empty string if no language fits the cultureinfo</returns>
        internal static String GetBestFittingLanguage(CultureInfo cultureinfo, LList<string> Languages)
        {
            Boolean bfullmatch      = false;    //full culture string match
            Boolean bneutralmatch   = false;    //neutral language match
            Boolean bsimulmatch     = false;    //neutral simulated match 

            string fullMatch        = String.Empty;
            string partialMatch     = String.Empty;
            string neutralName      = String.Empty;
            string simNeutralName   = String.Empty;

            CultureInfo parentCultureInfo = null;

            // compute strings related to given culture info
            if (cultureinfo.IsNeutralCulture)
            {
                neutralName = cultureinfo.Name.ToLowerInvariant();
            }
            else
            {
                parentCultureInfo = cultureinfo.Parent;
                if (parentCultureInfo != null)
                {
                    neutralName = parentCultureInfo.Name.ToLowerInvariant();
                }
            }

            // For UI "de-AT", the neutral name is "de" and the doubled form is "de-de".
            simNeutralName = neutralName + "-" + neutralName;

            foreach (string stLanguage in Languages)
            {
                // exact culture name (could be neutral/neutral)
                if (String.Equals(stLanguage, cultureinfo.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    bfullmatch = true;
                    fullMatch = stLanguage;
                    break;
                }
                    
                // neutral language (match with parent)
                if (!(bneutralmatch) && String.Equals(stLanguage, neutralName, StringComparison.InvariantCultureIgnoreCase))
                {
                    bneutralmatch = true;
                    neutralName = stLanguage;
                }
                else
                // simulated neutral culture (score < { parent} )
                    if (!bsimulmatch && String.Equals(stLanguage, simNeutralName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        bsimulmatch = true;
                        simNeutralName = stLanguage;
                    }
            }
            // prioritization of result
            string Extension = String.Empty;
            if (bfullmatch)
            { 
                Extension = fullMatch;
            }
            else if (bneutralmatch)
            {
                Extension = neutralName;
            }
            else if (bsimulmatch)
            {
                Extension = simNeutralName;
            }

            return Extension;
        }

        /// <summary>
        /// Adds a localized string to this string table for a given
        /// language, identifier and string value.
        /// </summary>
        /// <param name="stNamespace">
        /// namespace trying to access, so the identifiers from the correct namespace are memorized
        /// </param>
        /// <param name="stLanguage">
        /// The language in which <paramref name="stIdentifier"/> should be added
        /// </param>
        /// <param name="stIdentifier">
        /// The identifier that should be added
        /// </param>
        /// <param name="stValue">
        /// The string value of the identifier <paramref name="stIdentifier"/>
        /// </param>
        public void AddLocalizedString(string stNamespace, string stLanguage, string stIdentifier, string stValue)
        {
            // Language is lower-cased but not doubled, so adding "de" is not found by lookups that
            // normalized to "de-de".
            LangRefKey key = new LangRefKey(stNamespace, stIdentifier, stLanguage.ToLowerInvariant());
            this._dict[key] = stValue;
        }

        /// <summary>
        /// Removes an identifier string from the string table
        /// </summary>
        /// <param name="stNamespace">
        /// The namespace in which the identifier is stored
        /// </param>
        /// <param name="stLanguage">
        /// The language for which the given string value should be removed
        /// </param>
        /// <param name="stIdentifier">
        /// The identifier that should be removed. If it is not in use, nothing happens.
        /// </param>
        public void RemoveLocalizedString(string stNamespace, string stLanguage, string stIdentifier)
        {
            LangRefKey key = new LangRefKey(stNamespace, stIdentifier, stLanguage.ToLowerInvariant());
            string stValue = null;
            
            if (this._dict.TryGetValue(key, out stValue))
                this._dict.Remove(key);
        }

        /// <summary>
        /// Create a new stringref from the given parameters.
        /// </summary>
        public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault)
        {
            return new StringRef(stNamespace, stIdentifier, stDefault);
        }
        #endregion

        /// <summary>
        /// Returns the entries of one language across all namespaces; "de" is looked up as "de-de".
        /// </summary>
        public IStringRef[] GetStringTable(string stLanguage)
        {
            if (!stLanguage.Contains("-"))
            {
                stLanguage = stLanguage + "-" + stLanguage;
            }
            stLanguage = stLanguage.ToLowerInvariant();
            LList<IStringRef> stringTable = new LList<IStringRef>();
            foreach (var kvp in this._dict)
            {
                var key = kvp.Key;
                if (key._stLang == stLanguage)
                    stringTable.Add(new StringRef(key._stNamespace, key._stIdentifier, kvp.Value));
            }

            return stringTable.ToArray();
        }

        internal LDictionary<LangRefKey, string> Dictionary
        {
            get { return _dict; }
        }
    }
}
