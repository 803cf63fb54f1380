using System;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// Interaction logic for DiagnosisPage.xaml
    /// </summary>
    public partial class DiagnosisPage : UserControl, IDisposable
    {
        /// <summary>
        /// The page owns its view model's disposal through DataContext.
        /// </summary>
        private bool _disposed;

        public DiagnosisPage()
        {
            InitializeComponent();
        }

        #region IDisposable Support

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// release resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Only an explicit Dispose touches the view model. The finalizer path leaves other
            // managed objects alone.
            if (disposing)
            {
                (DataContext as DiagnosisPageViewModel)?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// <see cref="Dispose()"/> wasn't called, ~DiagnosisPage will be calling automatically
        /// </summary>
        ~DiagnosisPage()
        {
            // Passing false makes finalization only mark the page disposed.
            Dispose(false);
        }

        #endregion
    }
}
