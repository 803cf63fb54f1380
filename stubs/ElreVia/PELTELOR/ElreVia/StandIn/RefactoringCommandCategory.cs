// Stand-in of the host (IDE core) type RefactoringCommandCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The host's command category of the refactorings (e.g. extract function): a menu of the main window.</summary>
    [TypeGuid("{B0461969-9735-498F-B05D-4520385BEDE5}")]
    public class RefactoringCommandCategory : ICommandCategory
    {
        public string Text
        {
            get { return "Refactoring"; }
        }

        public string Description
        {
            get { return "Changes of the code that keep what it does: extract function"; }
        }
    }
}
