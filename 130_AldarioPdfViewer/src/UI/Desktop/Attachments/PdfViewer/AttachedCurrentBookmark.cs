/*
 * Defines an attached property that makes a PDF viewer control follow a bookmark view model when
 * the property is set on it. A bookmark with an action is handled through that action, and
 * otherwise through its destination. URI actions open http or https links in an external process,
 * and destinations scroll the viewer to their page. Setting the property on any other element, or
 * to null, only stores the value.
 */
using System;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Controls.Wpf;
using Process = System.Diagnostics.Process;
using DependencyObject=System.Windows.DependencyObject;
using DependencyPropertyChangedEventArgs=System.Windows.DependencyPropertyChangedEventArgs;
using PropertyMetadata = System.Windows.PropertyMetadata;
using DependencyProperty = System.Windows.DependencyProperty;

namespace Aldario.PdfViewer.UI.Desktop.Attachments.PdfViewer
{
    using PdfViewer = Patagames.Pdf.Net.Controls.Wpf.PdfViewer;

    public class AttachedCurrentBookmark : DependencyObject
    {
        /// <summary>
        /// The callback runs only when the value changes, so setting the same bookmark again does
        /// not navigate again.
        /// </summary>
        public static readonly DependencyProperty CurrentBookmarkProperty = DependencyProperty.RegisterAttached(
            "CurrentBookmark",
            typeof(IBookmarkViewModel),
            typeof(AttachedCurrentBookmark),
            new PropertyMetadata(null, OnCurrentBookmarkChanged)
        );

        public static IBookmarkViewModel GetCurrentBookmark(DependencyObject obj)
        {
            return (IBookmarkViewModel)obj.GetValue(CurrentBookmarkProperty);
        }
        public static void SetCurrentBookmark(DependencyObject obj, IBookmarkViewModel value)
        {
            obj.SetValue(CurrentBookmarkProperty, value);
        }
        
        private static void OnCurrentBookmarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PdfViewer pdfViewer)
            {
                var newBookmark = e.NewValue as IBookmarkViewModel;
                if (newBookmark != null)
                {
                    // Returns early when the bookmark model or its PDF bookmark is missing, so
                    // such entries do nothing.
                    if (newBookmark.PdfBookmarkModel?.PdfBookmark == null)
                        return;
                    // The action takes precedence over the destination, and a bookmark with
                    // neither causes no navigation.
                    if (newBookmark.PdfBookmarkModel?.PdfBookmark.Action != null)
                        processAction(pdfViewer, newBookmark.PdfBookmarkModel?.PdfBookmark.Action);
                    else if(newBookmark.PdfBookmarkModel?.PdfBookmark.Destination != null)
                        processDestination(pdfViewer, newBookmark.PdfBookmarkModel?.PdfBookmark.Destination);
                }
            }
        }

        private static void processAction(PdfViewer pdfViewer, PdfAction pdfAction)
        {
            // A URI action never scrolls the viewer, and a non-URI action without a destination
            // does nothing.
            if (pdfAction.ActionType == Patagames.Pdf.Enums.ActionTypes.Uri)
            {
                if (tryGetWebUri(pdfAction.ActionUrl, out var uri))
                    Process.Start(uri.AbsoluteUri);
            }
            else if(pdfAction.Destination != null)
                processDestination(pdfViewer, pdfAction.Destination);
        }
        
        private static bool tryGetWebUri(string url, out Uri uri)
        {
            // Surrounding whitespace is trimmed, and a null URL makes TryCreate fail. Relative
            // URLs and schemes other than http and https, such as file or mailto, are rejected.
            return Uri.TryCreate(url?.Trim(), UriKind.Absolute, out uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private static void processDestination(PdfViewer pdfViewer, PdfDestination pdfDestination)
        {
            // Only the destination's page index is used, so a position within the page is not
            // applied.
            pdfViewer.ScrollToPage(pdfDestination.PageIndex);
        }
    }
}
