/*
 * Shows the product rating window over a caller-supplied view model, which is also the data
 * context, and closes the window when that view model raises its close event. Disposing detaches
 * this handler only once, and the finalizer path leaves it attached.
 */
using PelreLin.FenlaRex.ControlLib;
using System;
using System.Windows;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PelreLin.FenlaRex.UserManagement.Addon.Services.ProductRating
{
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/product_rating.htm")]
    public partial class ProductRatingView : AssociatedHelpWindow, IDisposable
    {
        private ProductRatingViewModel VM;

        public ProductRatingView(ProductRatingViewModel vm)
        {
            InitializeComponent();
            DataContext = VM = vm;
            VM.CloseEvent += Vm_CloseEvent;
        }

        private void Vm_CloseEvent()
        {
            // Dispatcher.Invoke runs Close on the window's own dispatcher thread, whatever thread
            // raised the event.
            Dispatcher.Invoke(Close);
        }

        #region Dispose Pattern
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    VM.CloseEvent -= Vm_CloseEvent;
                }

                disposedValue = true;
            }
        }

        ~ProductRatingView()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion

        protected override object OnlineHelpService => APEnvironment.OnlineHelpService;
    }
}
