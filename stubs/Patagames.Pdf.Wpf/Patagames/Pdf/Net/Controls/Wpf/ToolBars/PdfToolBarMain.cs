// Stand-in of the commercial PDF SDK (Patagames.Pdf.Wpf) for part 130: plain, only what 130 calls; not the real library.
using System.Windows.Controls;

namespace Patagames.Pdf.Net.Controls.Wpf.ToolBars
{
    /// <summary>
    /// The viewer's main toolbar; the stand-in has only its Open button, which calls OnOpenClick.
    /// </summary>
    public class PdfToolBarMain : ToolBar
    {
        public PdfToolBarMain()
        {
            var openButton = new Button { Content = "Open" };
            openButton.Click += (sender, e) => OnOpenClick(openButton);
            Items.Add(openButton);
        }

        /// <summary>
        /// Nothing to open into in the stand-in; a derived toolbar says what Open does.
        /// </summary>
        protected virtual void OnOpenClick(Button item)
        {
        }
    }
}
