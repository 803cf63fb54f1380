// Missing vendor code (ALDARIO.Combivis.Base.QuickStartMenu), written for part 107: a plug-in's entries of the quick-start menu.
using System.Collections.Generic;

namespace ALDARIO.Combivis.Base.QuickStartMenu
{
    /// <summary>Gives the entries a plug-in adds to the quick-start menu.</summary>
    public interface IQuickStartMenuCommandProvider
    {
        IEnumerable<IQuickStartMenuCommand> GetQuickStartMenuCommands();
    }
}
