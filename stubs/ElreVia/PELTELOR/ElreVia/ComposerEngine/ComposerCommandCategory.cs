// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerCommandCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The application composer's command category: the "Composer" menu of the main window.</summary>
    [TypeGuid("{42645D08-79C8-4c26-8194-D34A74605945}")]
    public class ComposerCommandCategory : ICommandCategory
    {
        public string Text
        {
            get { return "Composer"; }
        }

        public string Description
        {
            get { return "Commands of the application composer"; }
        }
    }
}
