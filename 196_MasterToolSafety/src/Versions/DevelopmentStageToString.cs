/*
 * Turns a development stage, or its integer value, into a text label: Alpha, lowercase beta, RC,
 * or an empty string for Official.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace MasterToolSafety.Versions
{
    /// <summary>
    ///     Esta classe cuida das strings de versão.
    /// </summary>
    public static class DevelopmentStageToString
    {
        public static string ToString(DevelopmentStage stage)
        {
            return ToString(((int)stage));
        }

        public static string ToString(int stage)
        {
            switch (stage)
            {
                case ((int)DevelopmentStage.Alpha) : return "Alpha";
                case ((int)DevelopmentStage.Beta): return "beta";
                case ((int)DevelopmentStage.ReleaseCandidate): return "RC";
                case ((int)DevelopmentStage.Official): return String.Empty;
                // An integer that matches no stage gives null rather than an empty string.
                default: return null;
            }
        }
    }
}
