/*
 * Settings of one startup command, filled from the embedded definitions and updated from saved
 * files.
 */
namespace PelreLin.FenlaRex.StartupCommand
{
    interface IStartupCmd
    {
        string SpecificDir { get; set; }

        string Name { get; set; }

        string DisplayName { get; set; }

        string SectionName { get; set; }

        /// <summary>
        /// Holds a SourceDisplayType value as a number.
        /// </summary>
        int SourceType { get; set; }

        string Source { get; set; } 

        string Description { get; set; }

        bool IsKeepEnabled { get; set; }

        bool Keep { get; set; }

        bool Protect { get; set; }

        bool Return { get; set; }

        string ExeTimes { get; set; }
    }
}
