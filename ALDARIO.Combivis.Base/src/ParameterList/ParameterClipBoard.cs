// Written for this build (family code, from its callers in 091's parameter-list editor): access to the parameter clipboard (part 091's implementation, by its type guid).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.ParameterList.Clipboard
{
    /// <summary>The parameter clipboard of the program; GUID_ParaCB is the clipboard data format its entries are stored under.</summary>
    public static class ParameterClipBoard
    {
        public static readonly Guid GUID_ParaCB = new Guid("{D4E93987-AB41-4136-84D3-DA06A58EDC5D}");

        static IParameterClipboard s_clipboard;

        public static IParameterClipboard SINGLETON
        {
            get { return s_clipboard ?? (s_clipboard = ComponentManager.Singleton.CreateInstance<IParameterClipboard>(GUID_ParaCB)); }
        }
    }
}
