// Written for this build: the texts of the PROFINET IO plug-in's configuration checks (Resx/PELTELOR.ElreVia.ProfinetIO.Config.*.resx).
using System.Resources;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal static class Strings
    {
        static readonly ResourceManager s_resources = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.Config.Strings", typeof(Strings).Assembly);

        internal static string ErrorStationName
        {
            get { return s_resources.GetString("ErrorStationName"); }
        }

        internal static string ErrorStationNameEmpty
        {
            get { return s_resources.GetString("ErrorStationNameEmpty"); }
        }
    }

    internal static class ValidationRes
    {
        static readonly ResourceManager s_resources = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes", typeof(ValidationRes).Assembly);

        /// <summary>{0}: the device that has the name already.</summary>
        internal static string ErrorDuplicateStationName
        {
            get { return s_resources.GetString("ErrorDuplicateStationName"); }
        }

        /// <summary>{0}: the controller whose redundant station has the name.</summary>
        internal static string ErrorDuplicateStationNameR
        {
            get { return s_resources.GetString("ErrorDuplicateStationNameR"); }
        }
    }
}
