/*
 * Turns guid/version pairs and add-on records into the JSON text that the installer service and a
 * deployment server expect, and adds small add-on checks. The search-criteria helpers nest an
 * escaped JSON object inside a JSON string value, which is why the single-item builders emit
 * backslash-escaped quotes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ELREVIA.InstallerIntegration
{
    internal static class Extensions
    {
        /// <summary>
        /// True only for records that also implement IAddOnInformation2 and are marked REMOVED or
        /// SUPERCEEDED, the two actions SetAddOnAction picks when a newer version is already
        /// installed.
        /// </summary>
        internal static bool ShadowsOrDowngrades(this IAddOnInformation addonInfo)
        {
            var info2 = addonInfo as IAddOnInformation2;
            if (info2 == null)
            {
                return false;
            }

            return info2.ActionType == AddOnAction.REMOVED || info2.ActionType == AddOnAction.SUPERCEEDED;
        }

        internal static string ToGuidJSON(this GuidAndVersion guidAndVersion)
        {
            var json = $@"{{\""Guid\"":\""{guidAndVersion.Guid}\""}}";
            return json;
        }

        internal static string ToJSON(this GuidAndVersion guidAndVersion)
        {
            // A null version and Common.VersionEmpty both give the guid-only form, because the
            // null-conditional comparison yields null or true in those cases.
            if (guidAndVersion.Version?.Equals(Common.VersionEmpty) != false)
            {
                return ToGuidJSON(guidAndVersion);
            }
            var json = $@"{{\""Guid\"":\""{guidAndVersion.Guid}\"", \""Version\"":\""{guidAndVersion.Version.ToString()}\""}}";
            return json;
        }

        internal static string ToJSON(this IEnumerable<GuidAndVersion> guidAndVersions)
        {
            var json = JsonConvert.SerializeObject(guidAndVersions, Newtonsoft.Json.Formatting.None, new VersionConverter());
            return json;
        }

        internal static string ToTypeSearchCriteria(this IEnumerable<GuidAndVersion> guidAndVersions)
        {
            // For guid g each entry becomes {"plugIn":"{\"Types\":[{\"Guid\":\"g\"}]}"}, and the
            // entries are comma-joined without enclosing brackets.
            var jsons = guidAndVersions.Select(p => @"{""plugIn"":""{\""Types\"":[" + p.ToGuidJSON() + @"]}""}");
            var type = string.Join(",", jsons);
            return type;
        }

        internal static string ToPluginSearchCriteria(this IEnumerable<GuidAndVersion> guidAndVersions)
        {
            var jsons = guidAndVersions.Select(p => @"{""plugIn"":""" + p.ToJSON() + @"""}");
            var type = string.Join(",", jsons);
            return type;
        }

        internal static string ToIdString(this IAddOnInformation addon)
        {
            if (addon == null)
                return string.Empty;

            // With both ids the result is "id;id2", with only Id it is Id's string, otherwise it
            // is Id2 as is; a null add-on gives an empty string.
            if (addon.Id != Guid.Empty && !string.IsNullOrEmpty(addon.Id2))
                return $"{addon.Id};{addon.Id2}";

            else if (addon.Id != Guid.Empty)
                return addon.Id.ToString();

            else
                return addon.Id2;
        }

        internal static string ToDeploymentServerJSON(this IEnumerable<IAddOnInformation> addons)
        {
            var sb = new StringBuilder();
            sb.Append("[");
            var list = new List<string>();
            foreach (var addon in addons)
            {
                // A missing Id2 is written as JSON null, so one add-on renders as
                // [{"Key":{"Id2":null,"Id":"<guid>"},"Version":"1.0"}]; no add-ons give [].
                var id2 = string.IsNullOrEmpty(addon.Id2) ? "null" : "\"" + addon.Id2 + "\"";
                var json = $"{{\"Key\":{{\"Id2\":{id2},\"Id\":\"{addon.Id.ToString()}\"}},\"Version\":\"{addon.Version.ToString()}\"}}";
                list.Add(json);
            }
            if (list.Any())
                sb.Append(string.Join(",", list));

            sb.Append("]");
            return sb.ToString();
        }
    }
}
