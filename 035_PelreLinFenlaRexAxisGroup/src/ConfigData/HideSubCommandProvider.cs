/*
 * Reads the hide-subcommand configuration from JSON embedded in this assembly, using the parser
 * the caller passes in. Messages are looked up by id in the module's resources.
 */
namespace PelreLin.FenlaRex.AxisGroup.ConfigData
{
    using System.IO;
    using System.Reflection;
    using PELTELOR.ElreVia.Core.Components;
    using PelreLin.FenlaRex.AxisGroup.Resources;
    using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;

    [TypeGuid("{3A93009C-5AF3-4F1D-88B4-EF90835D629D}")]
    public class HideSubCommandProvider : IHideSubCommandProvider
    {
        private const string HIDE_SUBCOMMAND_CONFIG_DATA_JSON = "PelreLin.FenlaRex.AxisGroup.ConfigData.HideSubCommandConfigData.json";

        /// <summary>
        /// Gets the hide subcommand configure data.
        /// </summary>
        public IHideSubCommandConfigData GetHideSubCommandData(IHideSubCommandParser parser)
        {
            IHideSubCommandConfigData configData = null;

            // The stream is disposed when the block ends, so Parse must read all it needs before
            // returning. If the resource name is not found, GetManifestResourceStream returns null
            // and that null reaches the parser.
            using (Stream resourceFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(HIDE_SUBCOMMAND_CONFIG_DATA_JSON))
            {
                configData = parser.Parse(resourceFileStream);
                if (configData == null)
                {
                    return null;
                }
            }

            return configData;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string GetMessage(string resourceId)
        {
            return Resource.ResourceManager.GetString(resourceId);
        }
    }
}
