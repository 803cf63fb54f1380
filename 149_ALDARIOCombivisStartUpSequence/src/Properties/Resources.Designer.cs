// Written for this build from its callers (StartUpSequenceCommands): the part's resource class (the generated
// designer code was not shipped). The texts are in Resources.resx beside it.
namespace ALDARIO.Combivis.StartUpSequence.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>The texts of the start-up sequence's commands.</summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ALDARIO.Combivis.StartUpSequence.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string SendOfflineData
        {
            get { return ResourceManager.GetString("SendOfflineData", resourceCulture); }
        }

        internal static string DiscardOfflineData
        {
            get { return ResourceManager.GetString("DiscardOfflineData", resourceCulture); }
        }
    }
}
