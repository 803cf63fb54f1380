// Stand-in of the host (IDE core) type ICommandLineManager: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>Knows the command line arguments the program and its plug-ins accept.</summary>
    public interface ICommandLineManager
    {
        /// <summary>Checks the program's command line against the known arguments; returns the errors found (none: empty).</summary>
        List<string> CreateCommandLineInfoCache();

        /// <summary>True when the switch (e.g. "--noUI" for "noUI") is on the command line.</summary>
        bool HasSwitch(string stSwitch);

        /// <summary>The arguments of the program's command line that are neither switches nor options, in order.</summary>
        string[] Subjects { get; }

        /// <summary>The value of the option (e.g. "--profile=x" gives "x" for "profile"), or null when it is not given.</summary>
        string GetOption(string stOption);
    }
}
