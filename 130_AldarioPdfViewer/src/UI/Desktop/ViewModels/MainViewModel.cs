/*
 * Central view model for the viewer. It owns the open-document tabs, the current document, the
 * bookmark and search child view models (both built with this instance), the close and save-as
 * commands, and the pane widths. Opening a path that is already open reselects its tab. Closing
 * ends that document's searches, disposes it, selects a neighbouring tab, and removes the tab, its
 * current search result and its listed results. Setting CurrentSearchResult switches
 * CurrentDocument to the tab the result came from.
 */
using Aldario.Common.BaseTypeExtensions;
using Aldario.Common.CollectionExtensions;
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.Logic.Services;
using Aldario.PdfViewer.UI.Desktop.Models;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using ALDARIO.WPFLibrary.Utils;
using Microsoft.Win32;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.EventArguments;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels
{
    public class MainViewModel : NPCBase, IMainViewModel
    {
        private IPdfDocumentViewModel? _currentDocument;
        private IBookmarkViewModel? _currentBookmark;
        private ISearchResultItemViewModel? _currentSearchResult;
        private GridLength _bookmarksViewModelWidth;
        private GridLength _searchViewModelWidth;


        public MainViewModel()
        {
            // BookmarksViewModel reads CurrentDocument in its constructor; it is still null here,
            // so its list starts empty.
            BookmarksViewModel = new BookmarksViewModel(this);
            SearchViewModel = new SearchViewModel(this);
            OpenDocuments = new ObservableCollection<IPdfDocumentViewModel>();
            // Parameters are cast with as, so a non-document parameter becomes null and both
            // commands report that they cannot execute.
            CloseDocumentCommand = new SimpleCommand(param => closeDocument(param as IPdfDocumentViewModel),
                                                     param => canCloseDocument(param as IPdfDocumentViewModel));
            SaveDocumentAsCommand = new SimpleCommand(param => saveDocumentAs(param as IPdfDocumentViewModel),
                                                    param => canSaveDocumentAs(param as IPdfDocumentViewModel));
            // Each pane starts 300 pixels wide; the int overloads wrap the value in an absolute
            // GridLength.
            SetBookmarksViewWidth(300);
            SetSearchViewWidth(300);
        }

        private bool canSaveDocumentAs(IPdfDocumentViewModel pdfDocumentViewModel)
        {
            // Only the current document qualifies; passing another open tab returns false.
            return pdfDocumentViewModel != null && pdfDocumentViewModel == CurrentDocument;
        }

        private void saveDocumentAs(IPdfDocumentViewModel pdfDocumentViewModel)
        {
            // The check is repeated because Execute can be called without consulting CanExecute
            // first.
            if(!canSaveDocumentAs(pdfDocumentViewModel))
            {
                return;
            }
            var saveFileDialog = new SaveFileDialog()
            {
                Filter = Properties.Resources.OpenDialogFilter,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                FileName = pdfDocumentViewModel.FileName
            };
            bool? result = saveFileDialog.ShowDialog();
            if(result == true)
            {
                try
                {
                    // Saving copies the file from the path it was opened from, overwriting the
                    // target, so the result is the on-disk file rather than the loaded document.
                    System.IO.File.Copy(pdfDocumentViewModel.PdfDocumentModel.Path, saveFileDialog.FileName, true);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.GetFullMessage(" "), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
        }

        private bool canCloseDocument(IPdfDocumentViewModel pdfDocumentViewModel)
        {
            return pdfDocumentViewModel != null && pdfDocumentViewModel == CurrentDocument;
        }

        private void closeDocument(IPdfDocumentViewModel pdfDocumentViewModel)
        {
            if(!canCloseDocument(pdfDocumentViewModel))
            {
                return;
            }
            // Searches still running on the document are ended, then the document is disposed
            // before the tab is removed and before the next tab is selected.
            SearchViewModel.EndSearches(pdfDocumentViewModel.PdfDocumentModel);
            // The guard above makes CurrentDocument the tab being closed, so this disposes that
            // document before a new current tab is chosen.
            CurrentDocument?.PdfDocumentModel.PdfDocument.Dispose();
            // Example with tabs A, B, C: closing B (index 1) selects A, closing A (index 0)
            // selects B, and closing the only tab sets null.
            int indexCurrentDocument = OpenDocuments.IndexOf(CurrentDocument);
            if(indexCurrentDocument == -1)
            {
                // A current document that is not in the list is cleared, and the method returns
                // before any tab or result is removed.
                CurrentDocument = null;
                return;
            }
            else if (indexCurrentDocument == 0)
            {
                if(OpenDocuments.Count > 1)
                {
                    CurrentDocument = OpenDocuments[indexCurrentDocument + 1];
                }
                else
                {
                    CurrentDocument = null;
                }
            }
            else
            {
                CurrentDocument = OpenDocuments[indexCurrentDocument - 1];
            }

            // Removal happens after the new selection is set, so the tab list never holds a closed
            // tab as current.
            OpenDocuments.Remove(pdfDocumentViewModel);
            // Clearing a result from the closed document keeps the viewer from highlighting text
            // in a disposed document; setting null does not change CurrentDocument.
            if (CurrentSearchResult != null && CurrentSearchResult.SearchResultItemModel.PdfDocumentModel == pdfDocumentViewModel.PdfDocumentModel)
            {
                CurrentSearchResult = null;
            }
            // Drops every listed result whose model is the closed document's, using a predicate
            // overload of Remove.
            SearchViewModel.SearchResults.Remove(searchResultItemViewModel => searchResultItemViewModel.SearchResultItemModel.PdfDocumentModel == pdfDocumentViewModel.PdfDocumentModel);
        }

        public IBookmarksViewModel BookmarksViewModel { get; }
        public GridLength BookmarksViewWidth
        {
            get
            {
                return _bookmarksViewModelWidth;
            }
            set
            {
                SetProperty(ref _bookmarksViewModelWidth, value);
            }
        }
        public ISearchViewModel SearchViewModel { get; }
        public GridLength SearchViewWidth
        {
            get
            {
                return _searchViewModelWidth;
            }
            set
            {
                SetProperty(ref _searchViewModelWidth, value);
            }
        }
        public ObservableCollection<IPdfDocumentViewModel> OpenDocuments { get; }
        public IPdfDocumentViewModel? CurrentDocument 
        { 
            get
            {
                return _currentDocument;
            }
            set
            {
                SetProperty(ref _currentDocument, value);
            }
        }

        public IBookmarkViewModel? CurrentBookmark 
        {
            get
            {
                return _currentBookmark;
            }
            set
            {
                SetProperty(ref _currentBookmark, value);
            }
        }

        public ISearchResultItemViewModel? CurrentSearchResult
        {
            get
            {
                return _currentSearchResult;
            }
            set
            {
                // The tab switch runs only when the value actually changed.
                if(SetProperty(ref _currentSearchResult, value))
                {
                    // Switches when a result is set and either no document model is current or the
                    // current one differs from the result's. Example: with A current and a result
                    // from B, B becomes current; if no open tab holds the result's document,
                    // CurrentDocument becomes null.
                    if (CurrentSearchResult != null && (CurrentDocument?.PdfDocumentModel == null || CurrentDocument != null && CurrentDocument.PdfDocumentModel != CurrentSearchResult.SearchResultItemModel.PdfDocumentModel))
                    {
                        CurrentDocument = OpenDocuments.FirstOrDefault(doc => doc.PdfDocumentModel == CurrentSearchResult.SearchResultItemModel.PdfDocumentModel);
                    }
                }
            }
        }



        public ICommand CloseDocumentCommand { get; }
        public ICommand SaveDocumentAsCommand { get; }

        public void OpenDocument(string path)
        {
            try
            {
                // Paths are compared as exact strings, so the same file under a differently cased
                // or relative path opens a second tab.
                IPdfDocumentViewModel? currentDocument = OpenDocuments.FirstOrDefault(doc => doc.PdfDocumentModel.Path == path);
                if(currentDocument == null)
                {
                    // If loading throws, nothing is added, CurrentDocument is unchanged, and the
                    // error is shown.
                    currentDocument = new PdfDocumentViewModel(new PdfDocumentModel(path, new PdfDocumentService().CreatePdfDocument(path)));
                    OpenDocuments.Add(currentDocument);
                }
                CurrentDocument = currentDocument;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.GetFullMessage(" "), Properties.Resources.ErrorHeader, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        public void SetBookmarksViewWidth(int value)
        {
            BookmarksViewWidth = new GridLength(value);
        }

        public void SetSearchViewWidth(int value)
        {
            SearchViewWidth = new GridLength(value);
        }
    }
}
