/*
 * Reads named options and the noUI switch from one shared CommandLine object built with its
 * parameterless constructor.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace MasterTool
{
    public static class ProductCommandLine
    {
        private static readonly Lazy<CommandLine> LazyCommandLine = new Lazy<CommandLine>();
        /// <summary>
        /// Static initializers run in textual order, so LazyCommandLine must stay declared above
        /// this property, which reads its Value during type initialization.
        /// </summary>
        public static CommandLine CommmandLine { get; } = LazyCommandLine.Value;

        public static string OptionCulture => CommmandLine.GetOptionValue("culture");
        public static string OptionProfileName => CommmandLine.GetOptionValue("profile");
        public static string OptionFilePath => CommmandLine.GetOptionValue("file");
        public static bool ContainsSwitchNoUI => CommmandLine.ContainsSwitch("noUI");
    }
}
