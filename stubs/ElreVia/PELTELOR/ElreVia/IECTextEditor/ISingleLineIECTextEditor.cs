// Stand-in of the host (IDE core) type ISingleLineIECTextEditor: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Lists the completions for the text typed so far (the access path before the caret).</summary>
    public delegate void IntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate);

    /// <summary>A one-line IEC expression editor control.</summary>
    public interface ISingleLineIECTextEditor
    {
        /// <summary>The control to place on a form.</summary>
        Control Control { get; }

        string Text { get; set; }

        Font Font { get; set; }

        Color ForeColor { get; set; }

        Color BackColor { get; set; }

        Rectangle Bounds { get; set; }

        void SelectAll();

        void Select(int nStart, int nLength);

        /// <summary>The categories the input assistant offers from this editor.</summary>
        IInputAssistantCategory[] InputAssistantCategories { get; set; }

        void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback);
    }
}
