// Written for this build: part of 004's own code that was not shipped (the project the sequence editor works on).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    internal static class Common
    {
        /// <summary>The primary project (the one the composer's instances are edited in); null when none is open.</summary>
        public static IProject PrimaryProject()
        {
            return APEnvironment.Engine.Projects.PrimaryProject;
        }
    }
}
