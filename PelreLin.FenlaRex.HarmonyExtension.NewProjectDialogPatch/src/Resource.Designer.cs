// Missing vendor code of part 199 (its resource class PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch.Resource),
// written for this build and compiled into 199 with Resource.resx beside it. The vendor's own was not shipped.
namespace PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch
{
    using System.Globalization;
    using System.Resources;

    /// <summary>The strings of the part.</summary>
    internal class Resource
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("PelreLin.FenlaRex.HarmonyExtension.NewProjectDialogPatch.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>The message when the project folder can't be created: {0} the project name, {1} the location.</summary>
        internal static string ERROR_FAILED_CREATE_FOLDER
        {
            get { return ResourceManager.GetString("ERROR_FAILED_CREATE_FOLDER", Culture); }
        }
    }
}
