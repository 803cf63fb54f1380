using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using ALDARIO.WPFLibrary.Utils;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.EventArguments;
using Patagames.Pdf.Net.Exceptions;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels
{
    /// <summary>
    /// Runs text searches on the current document and collects their hits. StartSearch ends the
    /// earlier searches, clears the results, splits the term on " OR " and starts one library
    /// PdfSearch per part, using flags from the two options. Hits arrive through FoundTextAdded,
    /// are queued to the UI dispatcher, and are kept only if their search is still in
    /// _activeSearches. _searchedDocument records which document is being searched and tags every
    /// result; EndSearches lets MainViewModel stop those searches when that document closes.
    /// </summary>
    public class SearchViewModel : NPCBase, ISearchViewModel
    {
        private bool _wholeWord;
        private bool _caseSensitive;
        private string _searchTerm;
        /// <summary>
        /// Searches started by the latest StartSearch; membership in this list decides whether a
        /// reported hit is kept.
        /// </summary>
        private readonly List<PdfSearch> _activeSearches = new List<PdfSearch>();
        /// <summary>
        /// Null until the first search starts.
        /// </summary>
        private Models.PdfDocumentModel _searchedDocument;
        public SearchViewModel(IMainViewModel mainViewModel)
        {
            MainViewModel = mainViewModel;
            SearchResults = new ObservableCollection<ISearchResultItemViewModel>();
            StartSearchCommand = new SimpleCommand(param => StartSearch(), param => canStartSearch());
            // Clearing results does not end running searches, so hits from them can still arrive
            // afterwards.
            ClearSearchResultsCommand = new SimpleCommand(param => SearchResults.Clear());
            
        }
        public IMainViewModel MainViewModel { get; }
        public bool WholeWord
        {
            get
            {
                return _wholeWord;
            }
            set
            {
                SetProperty(ref _wholeWord, value);
            }
        }
        public bool CaseSensitive
        {
            get
            {
                return _caseSensitive;
            }
            set
            {
                SetProperty(ref _caseSensitive, value);
            }
        }

        public string SearchTerm 
        { 
            get
            {
                return _searchTerm;
            }
            set
            {
                SetProperty(ref _searchTerm, value);
            }
        }

        public ObservableCollection<ISearchResultItemViewModel> SearchResults { get; }

        public ICommand StartSearchCommand { get; }
        public void StartSearch()
        {
            if(!canStartSearch())
            {
                return;
            }
            // Passing _searchedDocument always passes EndSearches' check, so every active search
            // is ended; before the first search the list is empty.
            EndSearches(_searchedDocument);
            SearchResults.Clear();
            var findFlags = getFindFlags(CaseSensitive, WholeWord);
            _searchedDocument = MainViewModel.CurrentDocument.PdfDocumentModel;
            // Example: "cat OR dog" starts two searches, while "cat or dog" is one term because
            // the separator is case-sensitive. A null or empty term starts none, so the results
            // are only cleared.
            var searchTerms = (SearchTerm ?? string.Empty).Split(new[] { " OR " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string searchTerm in searchTerms)
            {
                var pdfSearch = new PdfSearch(MainViewModel.CurrentDocument.PdfDocumentModel.PdfDocument);
                // The handler is attached and the search registered before Start, so a hit
                // reported during Start is neither lost nor rejected by the membership check.
                pdfSearch.FoundTextAdded += PdfSearch_FoundTextAdded;
                _activeSearches.Add(pdfSearch);
                pdfSearch.Start(searchTerm, findFlags);
            }
        }

        /// <summary>
        /// Ends the searches still running on the given document; hits they report later are
        /// dropped.
        /// </summary>
        public void EndSearches(Models.PdfDocumentModel documentModel)
        {
            // Only the document being searched is affected; closing any other document leaves
            // these searches running.
            if (documentModel != _searchedDocument)
                return;
            foreach (var activeSearch in _activeSearches)
            {
                activeSearch.FoundTextAdded -= PdfSearch_FoundTextAdded;
                activeSearch.End();
            }
            // Emptying the list makes hit callbacks already queued for these searches fail the
            // Contains check, so they add nothing.
            _activeSearches.Clear();
        }

        private bool canStartSearch()
        {
            // Only requires a current document; an empty search term is allowed.
            return MainViewModel.CurrentDocument != null;
        }

        public ICommand ClearSearchResultsCommand { get; }

        private void PdfSearch_FoundTextAdded(object sender, FoundTextAddedEventArgs e)
        {
            // The document is the one captured when the search started, and hits from searches
            // that have since been ended are dropped.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A sender that is not a PdfSearch becomes null, which is never in the list.
                if (_activeSearches.Contains(sender as PdfSearch))
                    SearchResults.Add(new SearchResultItemViewModel(new Models.SearchResultItemModel(e.FoundText, _searchedDocument)));
            }));

        }

        private static FindFlags getFindFlags(bool caseSensitive, bool wholeWord)
        {
            // Example: both options on gives MatchCase | MatchWholeWord; both off gives None.
            FindFlags findFlags = FindFlags.None;
            if (caseSensitive)
                findFlags |= FindFlags.MatchCase;
            if (wholeWord)
                findFlags |= FindFlags.MatchWholeWord;
            return findFlags;
        }
    }
}
