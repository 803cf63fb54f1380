/*
 * Loads icons embedded as resources: GetIcon builds the resource name from a short name such as
 * the ICON_ constants and asks the engine's resource manager for it.
 */
namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    using System;
    using System.Drawing;

    internal static class Utils
    {
        internal static string ICON_CLONE = "Clone";
        internal static string ICON_INFO = "Info";
        internal static string ICON_RESULTS = "Results";

        internal static Icon GetIcon(string stName)
        {
            var engine = APEnvironment.Engine;
            return engine.ResourceManager.GetIcon(typeof(Utils), String.Format("PELTELOR.ElreVia.CloneDetection.Resources.{0}.ico", stName));
        }
    }
}
