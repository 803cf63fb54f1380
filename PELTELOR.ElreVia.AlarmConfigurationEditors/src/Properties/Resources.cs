// Written for this build: part of 116's own code that was not shipped. The part's files name the namespace
// PELTELOR.ElreVia.AlarmConfigurationEditors.Properties (of its generated resource class); its texts are in Strings.
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Properties
{
    /// <summary>Names the part's pictures (manifest resources PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.*).</summary>
    internal static class Resources
    {
        internal const string Prefix = "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.";
    }
}
