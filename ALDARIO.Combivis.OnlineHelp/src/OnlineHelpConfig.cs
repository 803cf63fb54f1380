// Written for this build (family code, from its callers in part 091): the online-help configuration - the help address of a topic per language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace ALDARIO.Combivis.OnlineHelp
{
    /// <summary>
    /// The online-help configuration, read from "OnlineHelp.xml" beside the program when present:
    /// &lt;OnlineHelp&gt;&lt;Section Name="Parameterlist_Main" Language="1031" Url="..."/&gt;...&lt;/OnlineHelp&gt;.
    /// </summary>
    public class OnlineHelpConfig
    {
        static OnlineHelpConfig s_singleton;

        public static OnlineHelpConfig Singleton
        {
            get { return s_singleton ?? (s_singleton = new OnlineHelpConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OnlineHelp.xml"))); }
        }

        public OnlineHelpConfig(string path)
        {
            Sections = new OnlineHelpSections();
            if (File.Exists(path))
                foreach (XElement section in XDocument.Load(path).Root.Elements("Section"))
                    Sections.Add((string)section.Attribute("Name"), (int?)section.Attribute("Language") ?? 0, (string)section.Attribute("Url"));
        }

        public OnlineHelpSections Sections { get; private set; }
    }

    /// <summary>The help addresses by topic and language; a topic without an address for the language falls back to language 0.</summary>
    public class OnlineHelpSections
    {
        readonly Dictionary<string, string> _urls = new Dictionary<string, string>();

        internal void Add(string name, int languageId, string url)
        {
            _urls[name + "|" + languageId] = url;
        }

        /// <summary>The address of the topic in the language, else of the topic without language, else null.</summary>
        public string GetOnlineHelpURL(string name, int languageId)
        {
            string url;
            if (_urls.TryGetValue(name + "|" + languageId, out url) || _urls.TryGetValue(name + "|0", out url))
                return url;
            return null;
        }
    }
}
