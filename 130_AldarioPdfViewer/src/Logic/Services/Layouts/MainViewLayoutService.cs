/*
 * Copies the bookmarks and search pane widths between a stored layout model and the main view
 * model. ApplyLayout pushes stored widths into the view model, and ApplyViewModel reads them back
 * into the layout.
 */
using System;
using Aldario.PdfViewer.UI.Desktop.Models.Layouts.Interfaces;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;

namespace Aldario.PdfViewer.Logic.Services.Layouts
{
    public class MainViewLayoutService
    {
        public void ApplyLayout(IMainViewLayoutModel layout, IMainViewModel viewModel)
        {
            // A null view model throws, while a null layout is ignored and leaves the current
            // widths as they are.
            if(viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));
            if (layout != null && viewModel != null)
            {
                viewModel.SetBookmarksViewWidth(layout.BookmarksViewWidth);
                viewModel.SetSearchViewWidth(layout.SearchViewWidth);
            }
        }

        public void ApplyViewModel(IMainViewModel viewModel, IMainViewLayoutModel layout)
        {
            // Here the reverse holds: a null layout throws, and a null view model writes nothing.
            if(layout == null)
                throw new ArgumentNullException(nameof(layout));
            if (layout != null && viewModel != null)
            {
                // The cast truncates the GridLength value, so a width of 250.7 is stored as 250.
                layout.BookmarksViewWidth = (int)viewModel.BookmarksViewWidth.Value;
                layout.SearchViewWidth = (int)viewModel.SearchViewWidth.Value;
            }
        }
    }
}
