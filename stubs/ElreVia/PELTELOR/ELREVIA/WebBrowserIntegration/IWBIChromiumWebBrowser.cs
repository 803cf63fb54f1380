// Stand-in of the host (IDE core) type IWBIChromiumWebBrowser: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    /// <summary>A browser shown in a WinForms control.</summary>
    public interface IWBIChromiumWebBrowser
    {
        Control Control { get; }

        void Load(string url);
    }
}
