// Written for this build: the NWL editor extension's interface of the toolbox items' library loading (not shipped), with
// only the member its callers use (059 implements it).
using System;

namespace PelreLin.FenlaRex.NWLEditorExtension.Interface.ToolBoxItemLibraryLoadService
{
    public interface IToolBoxItemLibraryLoadHelper
    {
        /// <summary>True when the library of the title is in the application's library manager afterwards.</summary>
        bool TryLoadLibrary(Guid appGuid, string LibTitle);
    }
}
