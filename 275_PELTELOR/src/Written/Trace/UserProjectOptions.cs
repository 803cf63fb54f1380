// Written for this build: the configuration dialog's size and splitter position, kept for the user while the program runs.
using System.Drawing;

namespace PELTELOR.ElreVia.Trace
{
    internal static class UserProjectOptions
    {
        static Size s_configSize = Size.Empty;
        static int s_nConfigSplitterPosition = -1;

        /// <summary>The stored size of the configuration dialog; empty when none is stored.</summary>
        internal static Size GetConfigSize()
        {
            return s_configSize;
        }

        internal static void SetConfigSize(Size size)
        {
            s_configSize = size;
        }

        /// <summary>The stored splitter position; -1 when none is stored.</summary>
        internal static int GetConfigSplitterPosition()
        {
            return s_nConfigSplitterPosition;
        }

        internal static void SetConfigSplitterPosition(int nPosition)
        {
            s_nConfigSplitterPosition = nPosition;
        }
    }
}
