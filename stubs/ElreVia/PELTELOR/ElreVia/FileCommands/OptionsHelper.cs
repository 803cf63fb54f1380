// Stand-in of the host (IDE core) type OptionsHelper: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.FileCommands
{
    /// <summary>The file commands' general options (held in memory by the stand-in).</summary>
    public static class OptionsHelper
    {
        static readonly List<string> s_newProjectLocations = new List<string>();

        /// <summary>The locations new projects were made in, the latest first.</summary>
        public static IList<string> NewProjectLocations
        {
            get { return s_newProjectLocations; }
        }

        /// <summary>The template last chosen for a new project, relative to the templates folder.</summary>
        public static string LastProjectTemplate { get; set; }

        public static void AddNewProjectLocation(string stLocation)
        {
            s_newProjectLocations.Remove(stLocation);
            s_newProjectLocations.Insert(0, stLocation);
        }
    }
}
