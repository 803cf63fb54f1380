/*
 * Attaches to a PDF viewer control as an interactivity behaviour. It exposes a bindable main view
 * model property and listens to the viewer's DocumentLoaded event while it is attached.
 */
using System;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using Patagames.Pdf.Net.Controls.Wpf;
using PdfViewer=Patagames.Pdf.Net.Controls.Wpf.PdfViewer;
using Behavior = System.Windows.Interactivity.Behavior<Patagames.Pdf.Net.Controls.Wpf.PdfViewer>;
using DependencyObject = System.Windows.DependencyObject;
using DependencyProperty = System.Windows.DependencyProperty;
using PropertyMetadata = System.Windows.PropertyMetadata;

namespace Aldario.PdfViewer.UI.Desktop.Attachments.PdfViewer
{
    public class BindableCurrentDocumentBehaviour : Behavior
    {
        public IMainViewModel MainViewModel{
            get => (IMainViewModel)GetValue(MainViewModelProperty);
            set => SetValue(MainViewModelProperty, value);
        }

        /// <summary>
        /// Registered with default metadata and no change callback, so binding a new view model
        /// triggers nothing in this class.
        /// </summary>
        public static readonly DependencyProperty MainViewModelProperty = DependencyProperty.Register(
            "MainViewModel",
            typeof(IMainViewModel),
            typeof(BindableCurrentDocumentBehaviour), 
            new PropertyMetadata());

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DocumentLoaded += documentLoaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing on detach removes the handler the viewer holds, so the viewer stops
            // calling into a detached behaviour.
            AssociatedObject.DocumentLoaded -= documentLoaded;
        }
        
        private void documentLoaded(object sender, EventArgs e)
        {
        }
    }
}
