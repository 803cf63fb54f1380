// Written for this build: 277's resource class (not shipped), with the strings the part looks up (Resource.resx).
using System.Globalization;
using System.Resources;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint
{
    internal static class Resource
    {
        static readonly ResourceManager s_resources = new ResourceManager("PelreLin.FenlaRex.HarmonyExtension.TypeHint.Resource", typeof(Resource).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>The header of the type hint list's name column.</summary>
        internal static string TYPEHINT_HEADER_NAME => s_resources.GetString("TYPEHINT_HEADER_NAME", Culture);

        /// <summary>The header of the type hint list's type column.</summary>
        internal static string TYPEHINT_HEADER_TYPE => s_resources.GetString("TYPEHINT_HEADER_TYPE", Culture);
    }
}
