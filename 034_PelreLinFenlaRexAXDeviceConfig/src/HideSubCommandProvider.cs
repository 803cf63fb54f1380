/*
 * Supplies hide-sub-command configuration from a JSON file embedded in this assembly, parsed by a
 * parser the caller passes in, and looks up message text in the assembly's resources.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using System.Reflection;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    [TypeGuid("{C0B6F9C5-09A6-4B01-ACC4-6D13459CF484}")]
    public class HideSubCommandProvider : IHideSubCommandProvider
    {
        /// <summary>
        /// Manifest resource name; if no resource has this name, GetManifestResourceStream returns
        /// null and the parser receives a null stream.
        /// </summary>
        const string HIDE_SUBCOMMAND_CONFIG_DATA_JSON = "PelreLin.FenlaRex.AXDeviceConfig.HideSubCommandHandler.HideSubCommandConfigData.json";

        #region IHideSubCommandProvider implement

        /// <summary>
        /// The stream is disposed when the using block ends; a null parse result and a parsed
        /// result are both returned unchanged.
        /// </summary>
        public IHideSubCommandConfigData GetHideSubCommandData(IHideSubCommandParser parser)
        {
            IHideSubCommandConfigData data;
            using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(HIDE_SUBCOMMAND_CONFIG_DATA_JSON))
            {
                data = parser.Parse(stream);
                if (data == null)
                {
                    return null;
                }
            }
            return data;
        }

        /// <summary>
        /// ResourceManager.GetString returns null for an id that has no entry.
        /// </summary>
        public string GetMessage(string resourceId)
        {
            return Resource.ResourceManager.GetString(resourceId);
        }

        #endregion IHideSubCommandProvider implement
    }
}
