namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Editor;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.TestManager.Validation;

    /// <summary>
    /// Page to configure the <see cref="TestActionInstallLibrary"/>
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code")]
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_libraries_installlibrary.htm")]
    public class InstallLibraryPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// <see cref="ITestAction"/> that is configured by this page
        /// </summary>
        private readonly ITestAction _action;

        /// <summary>
        /// <see cref="ITestDataAccess"/> to configure the <see cref="_action"/>
        /// </summary>
        private readonly ITestDataAccess _dataAccess;

        private RepositoryControl _reposityControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallLibraryPage"/> class.
        /// </summary>
        public InstallLibraryPage()
        {
            this.InitializeComponent();

            // The repository control is created in code rather than in the designer method, and it
            // rejects empty input.
            _reposityControl = new RepositoryControl();
            _reposityControl.AllowEmptyInput = false;
            this.SuspendLayout();
            {
                // Left and right anchors stretch the control across the width of its column.
                _reposityControl.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
                // Column 1, row 1 places it next to the repository label at column 0, row 1.
                _tableLayoutPanel.Controls.Add(_reposityControl, 1, 1);
            }
            this.ResumeLayout();
        }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallLibraryPage"/> class
        /// configuring the passed <see cref="ITestAction"/>
        /// </summary>
        /// <param name="action">
        /// <see cref="ITestAction"/> that is configured
        /// </param>
        public InstallLibraryPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            // A negative padding draws the icon 20 pixels back over the right edge of the text
            // box. This is set only when an action is given.
            _errorProvider.SetIconPadding(this._libraryFileTextBox, -20);
        }
        /// <summary>
        /// Gets this page name that is shown in the treeview pane of the parent creation dialog
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the control that is displayed in the workspace of the parent creation dialog
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Loads page controls with data from data access
        /// </summary>
        public void Reload()
        {
            _libraryFileTextBox.Text = _dataAccess.ReadString("PathToLibrary", String.Empty);
            _reposityControl.Reload(_dataAccess);

            if ( _action.Configuration.Count == 0 )
            {
                // If the configuration is empty, it is initialized with the values of the controls and saved,
                // so that the action and the driver see the same configuration
                Save();
            }
            
            string dummy1;
            Control dummy2;
            // Validation runs on load so that error icons appear as soon as the page is shown. The
            // message and control are not used here.
            Validate(out dummy1, out dummy2);
        }

        /// <summary>
        /// Validates and saves the page
        /// </summary>
        /// <param name="stMessage">
        /// Error message of the validation. If none, this is <see langword="null"/>.
        /// </param>
        /// <param name="failedControl">The control where the validation failed</param>
        /// <returns>
        /// <see langword="true"/> if save and validation was successful, otherwise <see langword="false"/>
        /// </returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Validation reads the action, not the controls, so the current control values are
            // stored first.
            Save();

            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Tells if this container implements a standard command, which you can execute by calling <see cref="ExecuteStandardCommand"/>.
        /// </summary>
        /// <param name="commandGuid">Command GUID</param>
        /// <returns>always returns <see langword="false"/></returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        /// <summary>
        /// Execute a standard command of this container.
        /// </summary>
        /// <param name="commandGuid">Command GUID</param>
        /// <exception cref="InvalidOperationException">NotSupported</exception>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // CanExecuteStandardCommand always returns false, so no command is supported and this
            // always throws.
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
        /// <summary>
        /// Opens a FileDialog for the library file
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _libraryFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = Strings.FileFilter_Library;
            if (DialogResult.OK == fileDialog.ShowDialog())
            {
                _libraryFileTextBox.Text = fileDialog.FileName;
                // Setting Text in code does not raise the text box's Validating event, so save and
                // validation are run here directly.
                OnValidating_SaveAndValidate(this, new CancelEventArgs());
            }
        }
        /// <summary>
        /// Saves all changes made in the controls
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("PathToLibrary", _libraryFileTextBox.Text);
            _reposityControl.Save(_dataAccess);
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be saved
        /// </summary>
        public bool CanSave
        {
            get { return true; }
        }
        #region Validation

        /// <summary>
        /// Validates the page.
        /// </summary>
        /// <param name="stMessage">
        /// Error message of the validation. If none is <see langword="null"/>.
        /// </param>
        /// <param name="failedControl">The control where the validation failed</param>
        /// <returns><see langword="true"/> if the validation was successful, otherwise <see langword="false"/></returns>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Clear the icon before checking again, or an icon from an earlier failed check would
            // stay after the path becomes valid.
            _errorProvider.SetError(_libraryFileTextBox, "");

            System.Collections.Generic.ICollection<IMessage> messages;

            IValidateableObject validatableObject = _action as IValidateableObject;
            if (validatableObject != null)      // _action has it's own validate implementation (override)...
            {
                validatableObject.Validate();   // ...so we use it here, too
                messages = validatableObject.ValidationMessages;
            }
            else                                // _action has no special Validate implementation, so we take the default
            {
                messages = TestActionInstallLibrary.ValidateConfiguration(_action);
            }
                       
            // The repository control is checked first, so when it reports a failure that failure
            // owns stMessage and failedControl, and a library path error below only sets its icon.
            _reposityControl.Validate(messages, ref stMessage, ref failedControl);

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            foreach (IMessage m in messages)
            {
                IConfigurationMessage message = m as IConfigurationMessage;
                if (message == null)
                {
                    // Only configuration messages can be matched to a field on this page.
                    continue; // this is not our business
                }

                if (message.Name == "PathToLibrary")
                {
                    // The first failure found wins. A later path message does not replace an
                    // earlier message or control.
                    if (failedControl == null)
                    {
                        stMessage = message.Text;
                        failedControl = _libraryFileTextBox;
                    }
                    // With several path messages, the icon shows the text of the last one, while
                    // stMessage keeps the first.
                    _errorProvider.SetError(_libraryFileTextBox, message.Text);
                }            
            }

            // Messages for other names do not fail the page here. It fails only when a control has
            // claimed a failure.
            return failedControl == null;
        }
    
        /// <summary>
        /// Perform validation and saving of the current control.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string dummy1;
            Control dummy2;
            // The result is discarded and e.Cancel is never set, so focus may leave invalid input.
            // The error icons show the outcome.
            this.SaveAndValidate(out dummy1, out dummy2);
        }
        #endregion
        #region Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallLibraryPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._libraryFileLabel = new System.Windows.Forms.Label();
            this._libraryFileTextBox = new System.Windows.Forms.TextBox();
            this._libraryFileButton = new System.Windows.Forms.Button();
            this._repositoryLabel = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._libraryFileLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._libraryFileTextBox, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._libraryFileButton, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._repositoryLabel, 0, 1);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _libraryFileLabel            
            // 
            resources.ApplyResources(this._libraryFileLabel, "_libraryFileLabel");
            this._libraryFileLabel.Name = "_libraryFileLabel";
            // 
            // _libraryFileTextBox
            // 
            resources.ApplyResources(this._libraryFileTextBox, "_libraryFileTextBox");
            this._libraryFileTextBox.Name = "_libraryFileTextBox";
            this._libraryFileTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _libraryFileButton
            // 
            resources.ApplyResources(this._libraryFileButton, "_libraryFileButton");
            this._libraryFileButton.Name = "_libraryFileButton";
            this._libraryFileButton.UseVisualStyleBackColor = true;
            this._libraryFileButton.Click += new System.EventHandler(this._libraryFileButton_Click);
            // 
            // _repositoryLabel
            // 
            resources.ApplyResources(this._repositoryLabel, "_repositoryLabel");
            this._repositoryLabel.Name = "_repositoryLabel";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // InstallLibraryPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "InstallLibraryPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Label _libraryFileLabel;
        private System.Windows.Forms.TextBox _libraryFileTextBox;
        private System.Windows.Forms.Button _libraryFileButton;
        private System.Windows.Forms.Label _repositoryLabel;
        #endregion
    }
}
