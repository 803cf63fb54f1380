// Stand-in of the host (IDE core) type SmartCodingCommandCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's command category of the coding aids (e.g. the input assistant): a menu of the main window.</summary>
    [TypeGuid("{EF2C3A50-5BA7-4f7d-A0E1-E702DF97C610}")]
    public class SmartCodingCommandCategory : ICommandCategory
    {
        public string Text
        {
            get { return "Smart Coding"; }
        }

        public string Description
        {
            get { return "Aids for writing code: the input assistant"; }
        }
    }
}
