// Plain stand-in for the safety device's boot-application format: not the device's real layout, which is not in the
// repository and can't be worked out from the callers. This build's layout of the boot application's metadata
// (BAMeta1): UTF-8 text, one "Key=Value" entry per line; the keys read are AppName and PinCrc.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    internal static partial class SosHelper
    {
        /// <summary>Reads the application information of a boot application and compares object lists.</summary>
        [ConditionalActivateMessages("AP.Safety")]
        internal static class PinUtil
        {
            /// <summary>
            /// Reads the information texts of the boot application; an empty array gives empty texts (no
            /// application). Data that is not in the boot-application layout throws a FormatException.
            /// </summary>
            internal static void GetAppInfoTexts(byte[] abyBootApplication, out IAppInfo iAppInfo)
            {
                if (null == abyBootApplication) { throw new ArgumentNullException("abyBootApplication"); }

                var entries = new Dictionary<string, string>();
                foreach (string stLine in Encoding.UTF8.GetString(abyBootApplication).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int iSeparator = stLine.IndexOf('=');
                    if (iSeparator <= 0) { throw new FormatException("Not a boot application entry: " + stLine); }
                    entries[stLine.Substring(0, iSeparator)] = stLine.Substring(iSeparator + 1);
                }

                string stAppName, stPinCrc;
                entries.TryGetValue("AppName", out stAppName);
                entries.TryGetValue("PinCrc", out stPinCrc);
                iAppInfo = new AppInfo(stAppName ?? String.Empty, stPinCrc ?? String.Empty);
            }

            /// <summary>Whether the project's object list and the device's one are the same, byte for byte.</summary>
            internal static bool CompareObjectLists(byte[] abyObjectListProject, byte[] abyObjectListDevice)
            {
                if (null == abyObjectListProject || null == abyObjectListDevice) { throw new ArgumentNullException(); }

                return abyObjectListProject.SequenceEqual(abyObjectListDevice);
            }

            sealed class AppInfo : IAppInfo
            {
                internal AppInfo(string stAppName, string stPinCrc)
                {
                    ValueAppName = stAppName;
                    ValuePinCrc = stPinCrc;
                }

                public string ValueAppName { get; private set; }

                public string ValuePinCrc { get; private set; }
            }
        }
    }
}
