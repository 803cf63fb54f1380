// Missing vendor code (Aldario.PdfViewer), written for part 130: the application object of the PDF viewer.
using System.Windows;

namespace Aldario.PdfViewer
{
    /// <summary>
    /// The viewer's WPF application; App.Current is the running application, and its dispatcher
    /// is the UI thread.
    /// </summary>
    public class App : Application
    {
    }
}
