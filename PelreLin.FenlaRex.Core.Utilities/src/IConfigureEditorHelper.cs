// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Finds the open network and hardware configuration editors.</summary>
    public interface IConfigureEditorHelper
    {
        INWConfigEditor GetNWConfigEditor();
        IHWConfigEditor GetHWConfigEditor(Guid guidController);
        void RefreshNWFilterViews();
    }
}
