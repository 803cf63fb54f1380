using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Annotations;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages
{
	/// <summary>The Configuration Page for the test action TestActionRemoveLibrary.</summary>
	/// <remarks>The used controls ensure a correct configuration after setling the LibraryManager path and the libraries.</remarks>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_libraries_removelibrary.htm")]
	public class RemoveLibraryPage : UserControl, ITestCaseConfiguratorPage2
	{
		readonly ITestAction _action;
		readonly ITestDataAccess _dataAccess;

        private LibraryControl _libraryControl;
		private ISelectObjectControl _libManPathControl;

		private System.ComponentModel.IContainer components;
		private ErrorProvider _errorProvider;
		private TableLayoutPanel tableLayoutPanel1;
		private ToolTip _toolTip;
		private Label _libManPathLabel;

		/// <summary>Initializes a new instance of the <see cref="RemoveLibraryPage"/> class.</summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]		
		public RemoveLibraryPage()
		{
			this.InitializeComponent();
            _libraryControl = new LibraryControl();
            this.SuspendLayout();
            Controls.Add(_libraryControl);
            _libraryControl.AutoSize = true;
            _libraryControl.Dock = DockStyle.Top;
            // The label and column 0 of the library table are kept the same width, so the field
            // labels line up across both parts.
            var syncControlWidth = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
            syncControlWidth.AddTable(_libraryControl.MainTable, 0);
            syncControlWidth.AddControl(_libManPathLabel);
            syncControlWidth.Update();
            this.ResumeLayout();
		}

		/// <summary>Initializes a new instance of the <see cref="RemoveLibraryPage"/> class.</summary>
		/// <param name="action">The action.</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public RemoveLibraryPage(ITestAction action)
            : this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);

			// The parameterless constructor leaves this control, the action and the data access
			// null. Reload, Save and Validate need the constructor that takes an action.
			_libManPathControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);

            InitiallizeLibManPathControl();

			_libManPathControl.TextChanged += OnLibManPathChanged;

            _libManPathControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		/// <summary>
		/// The page's name.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1721")]
		public string PageName { get { return null; } }

		/// <summary>
		/// The Page's Control.
		/// </summary>
		public Control Control { get { return this; } }

		/// <summary>
		/// Reload data into page.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1033")]
		[SuppressMessage("Microsoft.Performance", "CA1808:AvoidCallsThatBoxValueTypes")]
		[SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters")]
		public void Reload()
		{
            _libraryControl.Reload(_dataAccess);
            _libManPathControl.ObjectPath = _dataAccess.ReadString("LibManPath", String.Empty);
            // The loaded path is handed straight to the library control, so it does not depend on
            // the change handler to see it.
            _libraryControl.LibraryManager = _libManPathControl.ObjectPath;
            // A new action has no stored entries yet. Saving the defaults once means validation
            // and later reads see a stored "LibManPath" key and stored library settings.
            if (_action.Configuration.Count == 0)
                Save();
            string stMessage;
            Control failedControl;
            // Validation runs here only to mark the fields when the page opens. The result and the
            // message are thrown away.
            Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Save and validate data.
		/// </summary>
		/// <param name="stMessage">The validation message.</param>
		/// <param name="failedControl">The failed control.</param>
		/// <returns><c>true</c>, if data is valid, otherwise <c>false</c>.</returns>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			Save();
			return Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Determines whether the command specified by the GUID can be executed.
		/// </summary>
		/// <param name="commandGuid">The command GUID.</param>
		/// <returns>
		/// 	<c>true</c> if the command can be executed; otherwise, <c>false</c>.
		/// </returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// Executes the specified command.
		/// </summary>
		/// <param name="commandGuid">The command GUID.</param>
		[SuppressMessage("Microsoft.Design", "CA1062")]
		[SuppressMessage("Microsoft.Design", "CA1033")]
		public void ExecuteStandardCommand(Guid commandGuid)
		{
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        private void InitiallizeLibManPathControl()
		{
            // Only objects that pass the library-manager check can be picked, so the stored path
            // points to a library manager when chosen through this control.
            _libManPathControl.AllowedObjectCallback = ObjectValidators.IsLibManObject;
			_libManPathControl.Control.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			// Cell column 1, row 0 puts the path selector next to its label, which the designer
			// places in column 0.
			tableLayoutPanel1.Controls.Add(_libManPathControl.Control, 1, 0);
		}

		private void OnLibManPathChanged(object sender, EventArgs e)
		{
			_libraryControl.LibraryManager = _libManPathControl.ObjectPath;
		}

		/// <summary>
		/// Save configuration.
		/// </summary>
		public void Save()
		{
            _libraryControl.Save(_dataAccess);
            _dataAccess.UpdateString("LibManPath", _libManPathControl.ObjectPath);
		}

		/// <summary>
		/// Indicates if this control has changed something that can be saved. This is true in most cases,
		/// but on the "Wizard Finish" page nothing has changed, and nothing new can be saved, thus you
		/// don't need to save (and thus also, must not validate saving).
		/// </summary>
		public bool CanSave
		{
			get { return true; }
		}

		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
            // Any earlier error mark on the path field is cleared first, so a mark that is no
            // longer true does not stay after the path is fixed.
            _libManPathControl.SetError("");
            ICollection<IMessage> validationMessages;
            var validateableObject = _action as IValidateableObject;
            if (validateableObject != null)
            {
                validateableObject.Validate();
                validationMessages = validateableObject.ValidationMessages;
            }
            else 
            {
                validationMessages = TestActionRemoveLibrary.ValidateConfiguration(_action);
            }
            // The library control gets the first chance to fill stMessage and failedControl. The
            // manager path field only claims them if they are still null, so a library error is
            // reported before a path error.
            _libraryControl.Validate(validationMessages, ref stMessage, ref failedControl);
			if (validationMessages == null || validationMessages.Count == 0)
				return true;
			foreach (var item in validationMessages)
			{
				var message = item as IConfigurationMessage;
				if (message != null && message.Name == "LibManPath")
				{
					if (failedControl == null)
					{
						stMessage = message.Text;
						failedControl = _libManPathControl.Control;
					}
					_libManPathControl.SetError(message.Text);
				}
			}
            // The result depends only on failedControl. Messages that match neither the library
            // control nor "LibManPath" are still counted, but they do not make validation fail.
            return failedControl == null;
		}

        private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            // This handler never sets e.Cancel. Focus can always leave the path field: it is saved
            // and marked, never held.
            SaveAndValidate(out stMessage, out failedControl);
        }

		#region Dispose, Designer

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		[SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed")]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				if (_action != null)
				{
					// This handler is attached only by the constructor that takes an action.
					// Without an action, the path control is never created, so it is detached only
					// when _action is set.
					_libManPathControl.TextChanged -= OnLibManPathChanged;
				}
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveLibraryPage));
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._libManPathLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._libManPathLabel, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _libManPathLabel
			// 
			resources.ApplyResources(this._libManPathLabel, "_libManPathLabel");
			this._libManPathLabel.Name = "_libManPathLabel";
			// 
			// RemoveLibraryPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "RemoveLibraryPage";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
