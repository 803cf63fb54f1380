// Missing vendor code of part 192 (its resource class PelreLin.FenlaRex.HarmonyExtension.LoadProjectPatch.Resource),
// written for this build and compiled into 192 with Resource.resx beside it. The vendor's own was not shipped.
namespace PelreLin.FenlaRex.HarmonyExtension.LoadProjectPatch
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
                    resourceMan = new ResourceManager("PelreLin.FenlaRex.HarmonyExtension.LoadProjectPatch.Resource", typeof(Resource).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>The task shown while the recipe managers' language models are updated.</summary>
        internal static string UPDATE_LANGUAGE_MODEL
        {
            get { return ResourceManager.GetString("UPDATE_LANGUAGE_MODEL", Culture); }
        }
    }
}
