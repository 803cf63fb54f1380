using System.Globalization;
using System.Resources;

namespace ELREVIA.OpcUaClientEditor
{
    /// <summary>The texts of the OPC UA client editor (Strings.resx).</summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("ELREVIA.OpcUaClientEditor.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string DynamicConfigVariable { get { return ResourceManager.GetString("DynamicConfigVariable", Culture); } }

        internal static string Error_InvalidServerAddress { get { return ResourceManager.GetString("Error_InvalidServerAddress", Culture); } }
    }
}
