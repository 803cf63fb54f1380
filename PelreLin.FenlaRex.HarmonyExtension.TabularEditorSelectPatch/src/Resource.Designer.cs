// Missing vendor code of part 246 (its resource class PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch.Resource),
// written for this build and compiled into 246 with Resource.resx beside it. The vendor's own was not shipped.
namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch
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
                    resourceMan = new ResourceManager("PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>The message when the declaration could not be read into the table.</summary>
        internal static string ERROR_MESSAGE_UNKNOWN
        {
            get { return ResourceManager.GetString("ERROR_MESSAGE_UNKNOWN", Culture); }
        }

        /// <summary>The message when the declaration that could not be read uses the scope operator.</summary>
        internal static string ERROR_MESSAGE_TYPE
        {
            get { return ResourceManager.GetString("ERROR_MESSAGE_TYPE", Culture); }
        }
    }
}
