using PELTELOR.ElreVia.DeviceEditor;
using System;

internal static class Versions
{
    /// <summary>
    /// Each constant is a tool version string; Current must equal one of these.
    /// </summary>
    public const string V360 = "3.60.300.00";
    public const string V361 = "3.61.300.00";
    public const string V362 = "3.62.300.00";
    public const string V363 = "3.63.300.00";
    public const string V370 = "3.70.300.00";
    public const string V371 = "3.71.300.00";
    /// <summary>
    /// Reference the current implemented version. Please consider updating the list above and adapt the implementation to
    /// restore the correct behaviour even on older versions
    /// </summary>
    public const string Current = "3.71.300.00";
}

namespace OEMCustomizations
{

    public class PageAppearanceArgs : EventArgs
    {
        public PageAppearanceArgs(IBaseDeviceEditor editor, IEditorPage page, bool visible)
        {
            this.Editor = editor;
            this.Page = page;
            this.Visible = visible;
        }
        public IBaseDeviceEditor Editor { get; }
        public IEditorPage Page { get; }
        /// <summary>
        /// Settable, unlike Editor and Page, so a handler can change whether the page is shown
        /// after the event is raised.
        /// </summary>
        public bool Visible { get; set; }
    }
    public interface IOEMCustomizationService
    {
        /// <summary>
        /// bShowEditor is passed by ref; an implementation reports its decision by assigning it,
        /// and the caller's value stands if it is not changed.
        /// </summary>
        void AppearanceCallback(int nProjectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor);

        event EventHandler<PageAppearanceArgs> PageAppearenceEvent;
    }
}
