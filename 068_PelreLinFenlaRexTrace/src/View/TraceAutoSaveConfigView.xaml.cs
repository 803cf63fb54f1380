/*
 * Loads the control's XAML layout and binds it to the view model passed in.
 */
using PelreLin.FenlaRex.Trace.ViewModel;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.Trace.View
{
    public partial class TraceAutoSaveConfigView : UserControl
    {
        public TraceAutoSaveConfigView(TraceAutoSaveConfigVM vm)
        {
            this.InitializeComponent();
            // Bindings declared in the XAML resolve their paths against this view model.
            this.DataContext = vm;
        }
    }
}
