/*
 * Backs the category dialog. It holds the name and description being edited. Its OK and Cancel
 * commands close the window passed in and set DialogResult, so the code that opened the dialog can
 * read the outcome.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System.ComponentModel;
using System.Windows.Input;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    public class NewCategoryViewModel : INotifyPropertyChanged
    {
        #region Member 
        private string categoryName;
        private string description;
        private readonly System.Windows.Window _win;
        #endregion
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public string CategoryName
        {
            get { return categoryName; }
            set
            {
                categoryName = value;
                RaisePropertyChanged(nameof(CategoryName));
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Commands
        public ICommand OKCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        #endregion


        #region Contructor
        public NewCategoryViewModel()
        {
            // The commands are created here once, and every other constructor chains to this one.
            OKCommand = new RelayCommand(EditCategory, false);
            CancelCommand = new RelayCommand(Cancel, false);

        }

        /// <summary>
        /// Without a window both commands do nothing, since each checks _win first.
        /// </summary>
        public NewCategoryViewModel(System.Windows.Window win)
            : this() => _win = win;

        /// <summary>
        /// Prefills name and description from an existing node for editing; a null node leaves both
        /// unset.
        /// </summary>
        public NewCategoryViewModel(System.Windows.Window win, ICalleTiaTreeNodeItem item) : this(win)
        {
            if (item != null)
            {
                CategoryName = item.DisplayName;
                Description = item.Description;
            }
        }

        #endregion


        #region Command
        private void EditCategory()
        {
            if (_win != null)
            {
                // An empty or null name yields false, so OK with no name reads as a cancel to the
                // caller.
                _win.DialogResult = !string.IsNullOrEmpty(CategoryName);
                _win.Close();
            }

        }



        private void Cancel()
        {
            if (_win != null)
            {
                _win.DialogResult = false;
                _win.Close();
            }
        }

        #endregion
    }
}
