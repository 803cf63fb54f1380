/*
 * Plain property bag implementing IStartupCmd, which the command view models read and write
 * through CommandViewModelBase.
 */
namespace PelreLin.FenlaRex.StartupCommand
{
    class StartupCommandBase : IStartupCmd
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string SectionName { get; set; }
        public int SourceType { get; set; }
        public string Source { get; set; }
        public string Description { get; set; }

        public bool IsKeepEnabled { get; set; }

        public bool Keep { get; set; }

        /// <summary>
        /// Held as text; CommandViewModelBase checks that it parses to an integer from 1 to 65535.
        /// </summary>
        public string ExeTimes { get; set; }

        public bool Protect { get; set; }

        public bool Return { get; set; }

        public string SpecificDir { get; set; }
    }

}
