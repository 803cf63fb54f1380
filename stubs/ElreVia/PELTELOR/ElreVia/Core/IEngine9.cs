// Stand-in of the host (IDE core) type IEngine9: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine9 : IEngine8
    {
        ICommandLineManager CommandLineManager { get; }

        /// <summary>Initializes the engine with the launcher's own command line switches and options.</summary>
        void Initialize(IEnumerable<ICommandLineSwitchDescription> switches, IEnumerable<ICommandLineOptionDescription> options, IEnumerable<ICommandLineDescription> subjects);
    }
}
