// Stand-in of the host (IDE core) type IModuleInstanceSubeditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A page (subeditor) of the module instance editor.</summary>
    public interface IModuleInstanceSubeditor
    {
        System.Windows.Forms.Control Control { get; }
        /// <summary>Shows the instance again: <paramref name="getObj"/> gives it (to read or to change), <paramref name="getToplevel"/> the toplevel instances.</summary>
        void Reload(GetModuleInstanceObj getObj, GetToplevelInstances getToplevel);
        bool CanExecuteStandardCommand(Guid commandGuid);
        void ExecuteStandardCommand(Guid commandGuid);
        /// <summary>Selects the position (of a message or search result).</summary>
        void Select(uint uiPosition, int nLength);
        void GetSelection(out uint uiPosition, out int nLength);
    }
}
