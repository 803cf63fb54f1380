using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.WPFViews.Views;
using System.Windows;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// The interaction logic of processingWindow
    /// </summary>
    public partial class ProcessingWindow : ModalWpfWindow
    {
        public ProcessingWindow()
        {
            InitializeComponent();
        }

        #region Private Methods

        /// <summary>
        /// Execute the action when window load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ProcessingWindowViewModel)?.OnWindowLoaded();
        }

        #endregion
    }
}
