/*
 * Models the embedded JSON that lists user manuals and resolves each manual's name and path for a
 * given culture. Every name and path holds a neutral value and optional per-culture variants.
 * UserManualMapping holds the ordered list, UserManual chooses a name or a localized file that
 * exists, and LocalizedString does the culture matching.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Core.UserManual
{
    internal class UserManualMapping
    {
        [JsonProperty("UserManuals")]
        public List<UserManual> UserManuals { get; set; }

        public IList<string> GetUserManualNameList(CultureInfo cultureInfo)
        {
            IList<string> names = new List<string>();
            // One name per manual in list order, so a position in the returned list is the index
            // GetUserManualPathByIndex expects.
            foreach (var manual in UserManuals)
            {
                names.Add(manual.GetNameByCulture(cultureInfo));
            }
            return names;
        }

        public string GetUserManualPathByIndex(int nIndex, CultureInfo cultureInfo)
        {
            string path = string.Empty;
            // An out-of-range index yields an empty string, which the command treats as nothing to
            // open.
            if (nIndex < 0 || nIndex >= UserManuals.Count)
                return path;

            path = UserManuals[nIndex].GetPathByCulture(cultureInfo);
            return path;
        }

        public static UserManualMapping FromJson(string json) =>
            JsonConvert.DeserializeObject<UserManualMapping>(json);

        public static string ToJson(UserManualMapping self) => JsonConvert.SerializeObject(self);
    }

    internal class UserManual
    {
        [JsonProperty("Name")]
        public LocalizedString Name { get; set; }

        [JsonProperty("Path")]
        public LocalizedString Path { get; set; }

        public string GetNameByCulture(CultureInfo cultureInfo)
        {
            return Name.GetLocalizedString(cultureInfo);
        }

        public string GetPathByCulture(CultureInfo cultureInfo)
        {
            string path = Path.GetLocalizedString(cultureInfo);
            // The localized file is used only if it exists under the component root; otherwise the
            // neutral path is returned without that check.
            if(System.IO.File.Exists(PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.RootFolder + "\\" + path))
                return path;
            return Path.GetDefaultString();
        }
    }

    internal class LocalizedString
    {
        [JsonProperty("Neutral")]
        public string Neutral { get; set; }

        [JsonProperty("Localized", NullValueHandling = NullValueHandling.Ignore)]
        public List<CultureString> Localized { get; set; }

        public string GetLocalizedString(CultureInfo cultureInfo)
        {
            string result = Neutral;
            if (cultureInfo == null )
                return result;

            if(Localized == null)
                return result;

            // Entries are tried in order, and the first whose culture, or one of its parents,
            // equals the request wins. An entry for de-DE serves a request for de, but an entry
            // for de does not serve de-DE. The walk stops at the invariant culture, whose Name is
            // empty.
            foreach (var kvp in Localized)
            {
                // Entries whose culture names the CultureInfo constructor rejects are skipped
                // instead of failing the lookup.
                try
                {
                    CultureInfo ci = new CultureInfo(kvp.Culture);

                    while (ci != null && ci.Name != string.Empty)
                    {
                        if(ci.Equals(cultureInfo))
                        {
                            result = kvp.Value;
                            return result;
                        }
                        ci = ci.Parent;
                    }
                }
                catch
                { }
            }

            return result;
        }

        public string GetDefaultString()
        {
            return Neutral;
        }
    }

    internal class CultureString
    {
        [JsonProperty("Culture")]
        public string Culture { get; set; }

        [JsonProperty("Value")]
        public string Value { get; set; }
    }
}
