/*
 * Backs the dialog that picks startup commands to add. Building the view model loads every startup
 * command from StartupCommandsManager and wraps each in a CmdItem, which makes the matching
 * command view model. Outside menu mode, two restore commands by name are shown but disabled. OK
 * is enabled only while some item is ticked. On OK the ticked commands' view models are exposed
 * and the dialog result is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace PelreLin.FenlaRex.StartupCommand
{
    class AddCommandVM : ViewModelBase
    {
        private readonly AddCommandDialog _dialog;
        /// <summary>
        /// Picks the list variant: true adds every command unchanged, false disables the two
        /// restore commands in InitCommandList.
        /// </summary>
        private readonly bool _ismenu;

        #region Ctor

        /// <summary>
        /// The AddCommandVM ctor.
        /// </summary>
        /// <param name="dialog">The owning dialog.</param>
        public AddCommandVM(AddCommandDialog dialog, bool IsMenu)
        {
            _dialog = dialog;
            _ismenu = IsMenu;
            IsAddCommand = true;
            InitCommandList();
        }

        #endregion

        #region MVVM Members

        /// <summary>
        /// Gets or sets the commands list.
        /// </summary>
        /// <value>The commands list.</value>
        public ObservableCollection<CmdItem> CommandsList { get; set; }
        /// <summary>
        /// Gets or sets the selected commands list.
        /// </summary>
        public IEnumerable<CommandViewModelBase> SelectedCommandsList { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the button ok.
        /// </summary>
        /// <value>The button ok.</value>
        public RelayCommand OkBtnClickCommand
        {
            // Builds a new RelayCommand on each get; its CanExecute scans CommandsList, so OK is
            // disabled while nothing is ticked.
            get { return new RelayCommand(OnOkBtnClick, () => CommandsList.Any(c => c.IsSelected), false); }
        }

        /// <summary>
        /// Gets the button cancel.
        /// </summary>
        /// <value>The button cancel.</value>
        public RelayCommand CancelBtnClickCommand
        {
            get { return new RelayCommand(OnCancelBtnClick, false); }
        }


        private void InitCommandList()
        {
            CommandsList = new ObservableCollection<CmdItem>();
            var commandsManager = new FenlaRex.StartupCommand.ConfigData.StartupCommandsManager();
            // Each dialog gets its own manager and a fresh command set, so state from an earlier
            // dialog is not reused.
            var hayset = commandsManager.InitStartupCommands();

            if (_ismenu)
            {
                foreach (var item in hayset)
                {
                    CommandsList.Add(new CmdItem(item));
                }
            }
            else
            {
                foreach (var item in hayset)
                {
                    var t = new CmdItem(item);
                    // These two restore commands stay in the list but have IsEnable turned off
                    // outside menu mode.
                    if (item.Name == "RestoreCurrentControllerApplication" || item.Name == "RestoreCurrentProjectSource")
                    {
                        t.cmdVM.IsEnable = false;
                    }
                    CommandsList.Add(t);
                }
            }          
        }


        public bool IsAddCommand { get; set; }


        private void OnOkBtnClick()
        {
            // The query is deferred: it runs when the caller enumerates it, so it reflects the
            // IsSelected values at that time.
            SelectedCommandsList = CommandsList.Where(c => c.IsSelected).Select(c => c.cmdVM);
            // Setting DialogResult on a window shown with ShowDialog closes it and returns true to
            // the caller; cancel does the same with false.
            _dialog.DialogResult = true;
        }

        /// <summary>
        /// Handles the OnCancelBtnClick event.
        /// </summary>
        private void OnCancelBtnClick()
        {
            _dialog.DialogResult = false;
        }
        #endregion
    }

    /// <summary>
    /// One selectable row in the add dialog; IsSelected is a plain auto-property, so setting it in
    /// code raises no change notification.
    /// </summary>
    class CmdItem: GalaSoft.MvvmLight.ObservableObject
    {
        CommandViewModelFactory _cmdvmFactory = null;
        public CmdItem(IStartupCmd startupCmd)
        {
            _cmdvmFactory = new CommandViewModelFactory();
            // Each row makes its own factory and keeps only the view model it creates.
            cmdVM = _cmdvmFactory.Create(startupCmd);
        }

        public bool IsSelected { get; set; }

        public CommandViewModelBase cmdVM { get; set; }
    }
}
