// Written for this build: the part's resource class (its generated Resources.Designer.cs was not shipped); the
// strings are in Resources.resx beside it, embedded as PELTELOR.ElreVia.ProjectArchive.Properties.Resources.resources.
namespace PELTELOR.ElreVia.ProjectArchive.Properties
{
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceMan == null)
                    s_resourceMan = new ResourceManager("PELTELOR.ElreVia.ProjectArchive.Properties.Resources", typeof(Resources).Assembly);
                return s_resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, Culture);
        }

        internal static string CreateArchiveFileTask { get { return Get("CreateArchiveFileTask"); } }
        internal static string CreateArchiveFileUnit { get { return Get("CreateArchiveFileUnit"); } }
        internal static string ExtractArchiveFileTask { get { return Get("ExtractArchiveFileTask"); } }
        internal static string ExtractArchiveFileUnit { get { return Get("ExtractArchiveFileUnit"); } }
        internal static string ProjectFileCategory { get { return Get("ProjectFileCategory"); } }
        internal static string AdditionalFilesCategory { get { return Get("AdditionalFilesCategory"); } }
        internal static string SaveArchiveTitle { get { return Get("SaveArchiveTitle"); } }
        internal static string ExtractArchiveTitle { get { return Get("ExtractArchiveTitle"); } }
        internal static string AddFile { get { return Get("AddFile"); } }
        internal static string Comment { get { return Get("Comment"); } }
        internal static string SendMail { get { return Get("SendMail"); } }
        internal static string ArchiveFileFilter { get { return Get("ArchiveFileFilter"); } }
        internal static string AdditionalFilesFolder { get { return Get("AdditionalFilesFolder"); } }
        internal static string DeviceRepositoryPath { get { return Get("DeviceRepositoryPath"); } }
        internal static string LibraryRepositoryPath { get { return Get("LibraryRepositoryPath"); } }
        internal static string OK { get { return Get("OK"); } }
        internal static string Cancel { get { return Get("Cancel"); } }
    }
}
