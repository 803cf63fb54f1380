/*
 * A settings page for one unit-test script object, covering title, device read timeout, login
 * retries, library references, included and excluded categories and functions, and single
 * application mode. The constructor that takes the script fills the controls from it and wraps its
 * collections in models for the tree-table views. SaveAndValidate writes the text fields back,
 * parsing the two numbers in turn and stopping at the first failure. The checkbox writes to the
 * script as soon as it changes.
 */
namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript {

	#region Using Directives

	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Editor;
	using System;
	using System.Windows.Forms;

	#endregion

	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_elem_unit_test.htm")]
	public partial class IecUnitTestPage : UserControl, ITestCaseConfiguratorPage {
		/// <summary>
		/// Stays null when the parameterless constructor is used; the checkbox handler checks for
		/// that.
		/// </summary>
		private PELTELOR.ElreVia.TestManager.Storage.ITestScriptIecUnitTest4 _iecUnitTest = null;

		public IecUnitTestPage() {
			InitializeComponent();
		}

		public IecUnitTestPage(PELTELOR.ElreVia.TestManager.Storage.ITestScriptIecUnitTest4 iecUnitTest)
			: this() {

			this._iecUnitTest = iecUnitTest;

			this._tbTitle.Text = this._iecUnitTest.Title;
			this._tbDeviceReadTimeout.Text = this._iecUnitTest.DeviceReadTimeout.ToString();
			this._tbLoginRetries.Text = this._iecUnitTest.LoginRetries.ToString();
			// The designer leaves every Model null, so the views show nothing until these
			// assignments run.
			this._librariesTreeTableView.Model = new LibraryReferencesModel(this._iecUnitTest.Libraries);
			this._categoriesBlacklistTreeTableView.Model = new BlackWhiteListModel(this._iecUnitTest.ExcludedCategories);
			this._functionsBlacklistTreeTableView.Model = new BlackWhiteListModel(this._iecUnitTest.ExcludedFunctions);
			this._categoriesWhitelistTreeTableView.Model = new BlackWhiteListModel(this._iecUnitTest.SelectedCategories);
			this._functionsWhiteListTreeTableView.Model = new BlackWhiteListModel(this._iecUnitTest.SelectedFunctions);
			this._cbSingleAppMode.Checked = this._iecUnitTest.SingleApplicationMode;
		}

		#region ITestCaseConfiguratorPage Members

		public string PageName {
			get { return Strings.PageName_IecUnitTest; }
		}

		public Control Control {
			get { return this; }
		}

		public void Reload() {
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl) {
			// The title is stored before either number is checked, so a later parse failure still
			// leaves the new title on the script.
			this._iecUnitTest.Title = this._tbTitle.Text;

			try {
				// An empty or non-numeric text throws FormatException. A value outside the Int32
				// range throws OverflowException.
				this._iecUnitTest.DeviceReadTimeout = Convert.ToInt32(this._tbDeviceReadTimeout.Text);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException) {
				stMessage = Strings.Error_TheValueOfTheDeviceReadTimeoutIsNoValidNumber;
				failedControl = this;
				return false;
			}

			try {
				// If this parse fails, the timeout parsed above is already stored. For example,
				// "3" stores 3, while "abc" returns false with the login-retries message.
				this._iecUnitTest.LoginRetries = Convert.ToInt32(this._tbLoginRetries.Text);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException) {
				stMessage = Strings.Error_TheValueOfTheLoginRetriesIsNoValidNumber;
				failedControl = this;
				return false;
			}

			// The checkbox handler already writes this on each change; saving it again keeps the
			// save complete on its own.
			this._iecUnitTest.SingleApplicationMode = this._cbSingleAppMode.Checked;

			// An empty message with a null control signals success.
			stMessage = "";
			failedControl = null;
			return true;
		}

		public bool CanExecuteStandardCommand(Guid commandGuid) {
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid) {
		}

		#endregion

		private void _cbSingleAppMode_CheckedChanged(object sender, EventArgs e) {
			// Setting Checked in the constructor also fires this handler, but by then the script
			// is set, so it only writes the same value back.
			if (this._iecUnitTest != null) {
				this._iecUnitTest.SingleApplicationMode = this._cbSingleAppMode.Checked;
			}
		}

		private void toolTip1_Popup(object sender, PopupEventArgs e) {
			// Every tooltip on this page pops up at a fixed 400 by 100 pixels.
			e.ToolTipSize = new System.Drawing.Size(400, 100);
		}

	}
}
