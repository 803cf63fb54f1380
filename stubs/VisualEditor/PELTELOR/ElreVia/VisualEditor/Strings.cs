// Stand-in half of the host's visual editor plug-in (type Strings): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The texts of the visual editor (Strings.resx beside this file, read through the host's resource manager).</summary>
    internal class Strings
    {
        /// <summary>Shown by the browser online mode's page when the visualization fails.</summary>
        internal static string ErrorDuringVisualization
        {
            get { return Get("ErrorDuringVisualization"); }
        }

        /// <summary>Shown by the browser online mode's page until its client is registered on the controller.</summary>
        internal static string WaitingForVisuRegistration
        {
            get { return Get("WaitingForVisuRegistration"); }
        }

        static string Get(string stName)
        {
            return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stName);
        }
    }
}
