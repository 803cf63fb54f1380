// Written for this build: 148's string resource class (its generated Resources.Designer.cs was not shipped); the texts are in
// Resources.resx. The host's resource manager reads the same texts by this type.
namespace PELTELOR.ElreVia.TaskObject
{
    using System.Globalization;

    /// <exclude/>
    internal class Resources
    {
        static System.Resources.ResourceManager s_resourceManager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new System.Resources.ResourceManager("PELTELOR.ElreVia.TaskObject.Resources", typeof(Resources).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ErrMaxTasksReached
        {
            get { return ResourceManager.GetString("ErrMaxTasksReached", Culture); }
        }

        internal static string NumberOfTasksMetricDescription
        {
            get { return ResourceManager.GetString("NumberOfTasksMetricDescription", Culture); }
        }
    }
}
