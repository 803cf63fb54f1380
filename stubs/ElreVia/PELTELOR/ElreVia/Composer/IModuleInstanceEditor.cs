// Stand-in of the host (IDE core) type IModuleInstanceEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The composer's editor of a module instance object: its pages (subeditors) of the loaded composer extensions.</summary>
    public interface IModuleInstanceEditor
    {
        /// <summary>The factory of the page shown; null when none.</summary>
        IModuleInstanceSubeditorFactory SelectedEditorFactory { get; }
        /// <summary>The page shown; null when none.</summary>
        IModuleInstanceSubeditor SelectedEditor { get; }
    }
}
