// Stand-in of the host (IDE core) type FileCommandCategory : a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's file command category (named by part 185's command): the "File" menu of the main window.</summary>
    [TypeGuid("{933FD0D8-81EA-4955-B480-24146F7DDD40}")]
    public class FileCommandCategory : ICommandCategory
    {
        public string Text
        {
            get { return "File"; }
        }

        public string Description
        {
            get { return "Commands on project files"; }
        }
    }
}
