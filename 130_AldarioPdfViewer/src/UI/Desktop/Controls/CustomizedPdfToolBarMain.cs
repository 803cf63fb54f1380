/*
 * Replaces the library toolbar's Open button action. The override shows a single-file open dialog
 * filtered by a resource string and passes the chosen path to the bound main view model's
 * OpenDocument. Any exception from that call is shown in an error message box. With no view model
 * bound, the button does nothing.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using Microsoft.Win32;

using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Controls.Wpf;
using Patagames.Pdf.Net.Controls.Wpf.ToolBars;
using PdfViewerResources = Aldario.PdfViewer.Properties.Resources;

namespace Aldario.PdfViewer.UI.Desktop.Controls
{
    public class CustomizedPdfToolBarMain : PdfToolBarMain
    {
            /// <summary>
            /// Must be bound to the main view model for the Open button to work.
            /// </summary>
            public static readonly DependencyProperty MainViewModelProperty =
                DependencyProperty.Register(nameof(MainViewModel), typeof(IMainViewModel), typeof(CustomizedPdfToolBarMain), new PropertyMetadata(null));
        public IMainViewModel? MainViewModel
        {
            get
            {
                return (IMainViewModel?)GetValue(MainViewModelProperty);
            }
            set
            {
                SetValue(MainViewModelProperty, value);
            }
        }

        protected override void OnOpenClick(Button item)
        {
            if(MainViewModel == null)
            {
                return;
            }
            var ofdPdfDocument = new OpenFileDialog
            {
                Multiselect = false,
                Filter = PdfViewerResources.OpenDialogFilter
            };
            // ShowDialog returns true only when the user confirms; cancelling yields false and
            // nothing is opened.
            bool? result = ofdPdfDocument.ShowDialog();
            if(result == true)
            {
                try
                {
                    MainViewModel.OpenDocument(ofdPdfDocument.FileName);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message, PdfViewerResources.ErrorHeader, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
        }

    }
}
