// Resource class of part 279's user-management patch; its generated code was not shipped. Written for this build
// (strings of the login button, and its picture as a blank placeholder in Resource.resx).
namespace UserManagementPatch
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>The strings and the picture of the login button.</summary>
    internal class Resource
    {
        static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return s_resourceMan ?? (s_resourceMan = new ResourceManager("UserManagementPatch.Resource", typeof(Resource).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ANONYMOUS => ResourceManager.GetString("ANONYMOUS", Culture);

        internal static string LOG_IN => ResourceManager.GetString("LOG_IN", Culture);

        internal static string LOG_OUT => ResourceManager.GetString("LOG_OUT", Culture);

        internal static Bitmap User => (Bitmap)ResourceManager.GetObject("User", Culture);
    }
}
