/*
 * Hosts the device browser markup, and prepares MvvmLight's dispatcher helper so later code can
 * marshal work onto this control's UI thread.
 */
using GalaSoft.MvvmLight.Threading;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// Interaction logic for OnlineDeviceBrowser.xaml
    /// </summary>
    public partial class OnlineDeviceBrowser : UserControl
    {
        public OnlineDeviceBrowser()
        {
            this.InitializeComponent();
            // DispatcherHelper.Initialize records the current thread's dispatcher, so constructing
            // this control on the UI thread lets DispatcherHelper run later callbacks there.
            DispatcherHelper.Initialize();
        }
    }
}
