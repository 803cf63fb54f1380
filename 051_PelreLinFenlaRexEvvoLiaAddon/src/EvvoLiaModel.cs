/*
 * Acts as the toolbar model. Seven relay commands each call one operation on CalleTiaControl, and
 * their CanExecute checks read the matching enable flag. The selection is stored in the tree
 * model, not here. This model listens to the tree model's PropertyChanged and copies the selected
 * node's Description into DisplayContent for the preview area. Setting a search text first saves
 * the current selection on CalleTiaControl, then applies the text to every root node. Disposing
 * this model disposes its tree model.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.ComponentModel;
using System.Windows.Input;


namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// Links the toolbar buttons to CalleTiaControl and shows the selected node's description in
    /// the preview area. CalleTiaControl must be set before any command or search runs.
    /// </summary>
    public class EvvoLiaModel : INotifyPropertyChanged, IDisposable
    {
        #region Static Param

        #endregion
        #region Member
        /// <summary>
        /// Set to the selected node's Description, or null when nothing is selected.
        /// </summary>
        private object displayContent;
        private string searchText = string.Empty;

        /// <summary>
        /// Enable flags read by the commands' CanExecute checks; new-instruction and delete start
        /// disabled, the rest enabled.
        /// </summary>
        private bool newCategoryBtnEnabled = true;
        private bool newInstructionBtnEnabled = false;
        private bool deleteBtnEnabled = false;
        private bool importBtnEnabled = true;
        private bool exportBtnEnabled = true;
        private bool moveUpBtnEnabled = true;
        private bool moveDownBtnEnabled = true;
        private RelayCommand newCategoryCommand;

        private ICommand newInstructionCommand;
        private RelayCommand deleteCommand;
        private RelayCommand importCommand;
        private RelayCommand exportCommand;
        private RelayCommand moveUpCommand;
        private RelayCommand moveDownCommand;
        private CalleTiaTreeViewModel _CalleTiaTreeViewModel;
        private bool disposedValue;
        #endregion



        #region Properties

        /// <summary>
        /// Every command handler and the SearchedText setter use this without a null check.
        /// </summary>
        public CalleTiaControl CalleTiaControl { get; set; }
        public bool LoadPOU { get; set; } = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public string SearchedText
        {
            get { return searchText; }
            // Saves the current selection on CalleTiaControl before filtering, then stores the
            // text, applies it to the root nodes and only after that announces the change.
            set
            {

                CalleTiaControl.SavedSelectedItem = SelectedItem;

                searchText = value;
                SearchTextChanged(searchText);
                RaisePropertyChanged(nameof(SearchedText));

            }
        }

        public object DisplayContent
        {
            get { return displayContent; }
            set
            {
                displayContent = value;
                RaisePropertyChanged(nameof(DisplayContent));
            }
        }
        /// <summary>
        /// Stored in the tree model; the setter updates the preview directly, and the tree model's
        /// own change notification also reaches CalleTiaTreeViewModel_PropertyChanged, which
        /// refreshes it again.
        /// </summary>
        public ICalleTiaTreeNodeItem SelectedItem
        {
            get { return CalleTiaTreeViewModel.SelectedItem; }
            set
            {
                CalleTiaTreeViewModel.SelectedItem = value;
                SelectedItemChanged(value);
            }
        }
        public bool NewCategoryEnabled
        {
            get { return newCategoryBtnEnabled; }
            set
            {
                newCategoryBtnEnabled = value;
                RaisePropertyChanged(nameof(NewCategoryEnabled));

            }
        }
        public bool NewInstructionEnabled
        {
            get { return newInstructionBtnEnabled; }
            set
            {
                newInstructionBtnEnabled = value;
                RaisePropertyChanged(nameof(NewInstructionEnabled));

            }
        }
        public bool DeleteEnabled
        {
            get { return deleteBtnEnabled; }
            set
            {
                deleteBtnEnabled = value;
                RaisePropertyChanged(nameof(DeleteEnabled));

            }
        }
        public bool ImportEnabled
        {
            get { return importBtnEnabled; }
            set
            {
                // Unlike the other flags, raises a change only when the value actually differs.
                if (importBtnEnabled != value)
                {
                    importBtnEnabled = value;
                    RaisePropertyChanged(nameof(ImportEnabled));
                }
            }
        }
        public bool ExportEnabled
        {
            get => exportBtnEnabled;
            set { exportBtnEnabled = value; RaisePropertyChanged(nameof(ExportEnabled)); }

        }
        public bool MoveUpEnabled
        {
            get { return moveUpBtnEnabled; }
            set
            {
                moveUpBtnEnabled = value;
                RaisePropertyChanged(nameof(MoveUpEnabled));
            }
        }

        public bool MoveDownEnabled
        {
            get { return moveDownBtnEnabled; }
            set
            {
                moveDownBtnEnabled = value;
                RaisePropertyChanged(nameof(MoveDownEnabled));
            }
        }

        #endregion

        #region Command
        public RelayCommand NewCategoryCommand
        {
            get
            {
                // Each command is built on first read and cached, so every later read returns the
                // same instance.
                return newCategoryCommand ??
                    (newCategoryCommand = new RelayCommand(() =>
                    {
                        OnNewCategoryBtnClicked();

                    }, () => CanCreateCategory()));
            }
        }
        public ICommand NewInstructionCommand
        {
            get
            {
                return newInstructionCommand ??
                    (newInstructionCommand = new RelayCommand(() =>
                    {
                        OnNewInstructionBtnClicked();

                    }, () => CanCreateInstruction()));
            }
        }
        public RelayCommand DeleteCommand
        {
            get
            {
                return deleteCommand ??
                    (deleteCommand = new RelayCommand(() =>
                    {
                        OnDeleteBtnClicked();

                    }, () => CanDelete()));
            }
        }
        public ICommand ImportCommand
        {
            get
            {
                return importCommand ??
                    (importCommand = new RelayCommand(() =>
                    {
                        OnImporBtnClicked();

                    }, () => CanImport()));
            }
        }
        public ICommand ExportCommand
        {
            get
            {
                return exportCommand ??
                    (exportCommand = new RelayCommand(() =>
                    {
                        OnExporBtnClicked();

                    }, () => CanExport()));
            }
        }
        public ICommand MoveUpCommand
        {
            get
            {
                return moveUpCommand ??
                    (moveUpCommand = new RelayCommand(() =>
                    {
                        OnMoveUpBtnClicked();

                    }, () => CanMoveUp()));
            }
        }
        public ICommand MoveDownCommand
        {
            get
            {
                return moveDownCommand ??
                    (moveDownCommand = new RelayCommand(() =>
                    {
                        OnMoveDownBtnClicked();

                    }, () => CanMoveDown()));
            }
        }

        #region Category Command
        private void OnNewCategoryBtnClicked()
        {
            CalleTiaControl.CreateNewSubCategory();

        }
        /// <summary>
        /// CanExecute results come straight from the enable flags, so changing a flag is how the
        /// matching button is enabled or disabled.
        /// </summary>
        private bool CanCreateCategory()
        {
            return newCategoryBtnEnabled;
        }

        #endregion

        #region Instruction Command

        private void OnNewInstructionBtnClicked()
        {
            CalleTiaControl.AddNewItem();
        }
        private bool CanCreateInstruction()
        {
            return NewInstructionEnabled;
        }

        #endregion

        #region DeleteCommand 
        private void OnDeleteBtnClicked()
        {
            CalleTiaControl.DeleteNode();

        }
        private bool CanDelete()
        {
            return deleteBtnEnabled;
        }
        #endregion
        #region Import Command 
        private void OnImporBtnClicked()
        {
            CalleTiaControl.Import();
        }
        private bool CanImport()
        {
            return ImportEnabled;
        }
        #endregion
        #region Export Command 
        private void OnExporBtnClicked()
        {
            CalleTiaControl.Export();

        }
        private bool CanExport()
        {
            return ExportEnabled;
        }
        #endregion
        #region MoveUp Command 
        /// <summary>
        /// The flag is false only while MoveUp runs and is then set back to true; SelectedItem is
        /// announced again afterwards so bindings re-read the selection after the move.
        /// </summary>
        private void OnMoveUpBtnClicked()
        {
            MoveUpEnabled = false;
            CalleTiaControl.MoveUp();
            MoveUpEnabled = true;
            RaisePropertyChanged(nameof(SelectedItem));
        }
        private bool CanMoveUp()
        {
            return moveUpBtnEnabled;
        }
        #endregion
        #region MoveDown Command 
        private void OnMoveDownBtnClicked()
        {
            // Writes the field directly, unlike MoveUp, so no MoveDownEnabled change is raised
            // around the call.
            moveDownBtnEnabled = false;
            CalleTiaControl.MoveDown();
            moveDownBtnEnabled = true;
            RaisePropertyChanged(nameof(SelectedItem));
        }
        private bool CanMoveDown()
        {
            return moveDownBtnEnabled;
        }
        #endregion

        #endregion



        #region Constructor
        public EvvoLiaModel()
        {
            // Assigns through the property setter, which also subscribes to the new tree model's
            // PropertyChanged.
            CalleTiaTreeViewModel = new CalleTiaTreeViewModel();
        }

        public CalleTiaTreeViewModel CalleTiaTreeViewModel
        {
            get { return _CalleTiaTreeViewModel; }
            set
            {
                // Assigning the same instance returns early, so the handler is never attached
                // twice; otherwise it detaches from the old model before attaching to the new one,
                // and null leaves none attached.
                if (_CalleTiaTreeViewModel != null)
                {
                    if (((Object)_CalleTiaTreeViewModel).Equals(value))
                    {
                        return;
                    }
                    _CalleTiaTreeViewModel.PropertyChanged -=
                        new PropertyChangedEventHandler(CalleTiaTreeViewModel_PropertyChanged);
                }
                _CalleTiaTreeViewModel = value;
                if (_CalleTiaTreeViewModel != null)
                {
                    _CalleTiaTreeViewModel.PropertyChanged +=
                        new PropertyChangedEventHandler(CalleTiaTreeViewModel_PropertyChanged);
                }
                RaisePropertyChanged(nameof(CalleTiaTreeViewModel));
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// A node whose Description is some object puts that object in DisplayContent; a null node
        /// clears it.
        /// </summary>
        public void SelectedItemChanged(ICalleTiaTreeNodeItem node)
        {
            DisplayContent = node != null ? node.Description : null;
        }

        public void SearchTextChanged(string mSearchText)
        {

            // Only the root collection is iterated here; what each node does with the text,
            // including any descendants, is up to ApplySearchText.
            foreach (var item in CalleTiaTreeViewModel.Items)
            {
                item.ApplySearchText(mSearchText);
            }
        }

        /// <summary>
        /// Raises nothing when no one has subscribed.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Two names matter. SelectedItem, raised by the tree model's setter, announces the
        /// selection again and refreshes the preview. Description, forwarded from the selected
        /// node, refreshes only the preview. All other names are ignored.
        /// </summary>
        private void CalleTiaTreeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedItem))
            {
                RaisePropertyChanged(nameof(SelectedItem));
                SelectedItemChanged(SelectedItem);
            }
            else if (e.PropertyName == "Description")
            {
                // Uses ?. so the preview becomes null if nothing is selected when the notification
                // arrives.
                DisplayContent = SelectedItem?.Description;
            }
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Disposes the tree model only once; a second call, or a call with disposing false, leaves
        /// it untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposedValue)
                return;

            if (disposing)
            {
                CalleTiaTreeViewModel.Dispose();
            }

            disposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
