// Stand-in of the host (IDE core) type HelpCommandCategory : a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's help command category: the "Help" menu of the main window.</summary>
    [TypeGuid("{AB91AD5B-A221-457b-B0A7-04DEC62342CB}")]
    public class HelpCommandCategory : ICommandCategory
    {
        public string Text
        {
            get { return "Help"; }
        }

        public string Description
        {
            get { return "Help and information about the program"; }
        }
    }
}
