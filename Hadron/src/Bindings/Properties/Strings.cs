// The part's own resource class of its bindings (namespace Hadron.Bindings.Properties), not shipped with 166: written for
// this build with only the strings its bindings look up (Strings.resx beside it). Compiled into 166_Hadron.
using System.Globalization;
using System.Resources;

namespace Hadron.Bindings.Properties
{
    internal static class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("Hadron.Bindings.Properties.Strings", typeof(Strings).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string AlarmTypeEnum_GreaterThan => ResourceManager.GetString("AlarmTypeEnum_GreaterThan", Culture);

        internal static string AlarmTypeEnum_LessThan => ResourceManager.GetString("AlarmTypeEnum_LessThan", Culture);
    }
}
