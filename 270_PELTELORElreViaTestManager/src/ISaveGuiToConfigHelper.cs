using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TestManager.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager
{
	/// <summary>
	/// Helper interface for getting entered values in the UI and storing them into the configuration file.
	/// </summary>
	[ReleasedInterface]
    public interface ISaveGuiToConfigHelper
    {
		/// <summary>
		/// Gets the value entered in the <c>iecTextEditor</c>.
		/// </summary>
		/// <param name="iecTextEditor">Unintialized editor showing the value.</param>
		/// <param name="value">A valid expression if parsing the editor contents was successful. Otherwise the raw contents.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		/// <param name="errorProvider">If not null, return an error message through this instance.</param>
        bool GetIECTextEditor(ISingleLineIECTextEditor iecTextEditor, out string value, out string stMessage, out Control failedControl, System.Windows.Forms.ErrorProvider errorProvider);
		/// <summary>
		/// Gets values from a numeric editor, making sanity checks afterwards enabled by the parameters.
		/// </summary>
		/// <param name="upDown">Unintialized editor showing the value.</param>
		/// <param name="value">Value retrieved.</param>
		/// <param name="checkForNonNegative">Do not accept negative numbers, flag <c>failedControl</c>.</param>
		/// <param name="checkForNonZero">Do not accept numbers equal to 0, flag <c>failedControl</c>.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		/// <param name="errorProvider">If not null, return an error message through this instance.</param>
		bool GetNumericUpDown(NumericUpDown upDown, out decimal value, bool checkForNonNegative, bool checkForNonZero, out string stMessage, out Control failedControl, System.Windows.Forms.ErrorProvider errorProvider);
		/// <summary>
		/// Simply retrieves the text of the text box.
		/// </summary>
		/// <param name="textBox">Unintialized editor showing the value.</param>
		/// <param name="value">Value retrieved.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		/// <param name="errorProvider">If not null, return an error message through this instance.</param>
		bool GetTextBox(TextBox textBox, out string value, out string stMessage, out Control failedControl, System.Windows.Forms.ErrorProvider errorProvider);
		/// <summary>
		/// Gets the value entered in the <c>selectObject</c>.
		/// </summary>
		/// <param name="selectObject">Unintialized editor showing the value.</param>
		/// <param name="value">A valid expression if parsing the editor contents was successful. Otherwise the raw contents.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		bool GetSelectObject(Controls.ISelectObjectControl selectObject, out string value, out string stMessage, out Control failedControl);

        /// <summary>
        /// Gets the value entered in the <c>iecTextEditor</c> and saves it in the <c>dataAccess</c>.
        /// </summary>
        /// <param name="dataAccess">Accesses the configuration file through the test action contained herein.</param>
		/// <param name="iecTextEditor">Unintialized editor showing the value.</param>
		/// <param name="configKey">The resulting key in the configuration file for <c>value</c>.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		/// <param name="errorProvider">If not null, return an error message through this instance.</param>
        bool SaveIECTextEditor(ITestDataAccess dataAccess, ISingleLineIECTextEditor iecTextEditor, string configKey, out string stMessage, out Control failedControl, System.Windows.Forms.ErrorProvider errorProvider);
		/// <summary>
		/// Gets values from a numeric editor, making sanity checks afterwards enabled by the parameters, and saves it in the <c>dataAccess</c>.
		/// </summary>
		/// <param name="dataAccess">Accesses the configuration file through the test action contained herein.</param>
		/// <param name="upDown">Unintialized editor showing the value.</param>
		/// <param name="configKey">The resulting key in the configuration file for <c>value</c>.</param>
		/// <param name="checkForNonNegative">Do not accept negative numbers, flag <c>failedControl</c>.</param>
		/// <param name="checkForNonZero">Do not accept numbers equal to 0, flag <c>failedControl</c>.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		/// <param name="errorProvider">If not null, return an error message through this instance.</param>
        bool SaveNumericUpDown(ITestDataAccess dataAccess, NumericUpDown upDown, string configKey, bool checkForNonNegative, bool checkForNonZero, out string stMessage, out Control failedControl, System.Windows.Forms.ErrorProvider errorProvider);
		/// <summary>
		/// Simply saves the text of the text box to the <c>dataAccess</c>.
		/// </summary>
		/// <param name="dataAccess">Accesses the configuration file through the test action contained herein.</param>
		/// <param name="textBox">Unintialized editor showing the value.</param>
		/// <param name="configKey">The resulting key in the configuration file for <c>value</c>.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		/// <param name="errorProvider">If not null, return an error message through this instance.</param>
        bool SaveTextBox(ITestDataAccess dataAccess, TextBox textBox, string configKey, out string stMessage, out Control failedControl, System.Windows.Forms.ErrorProvider errorProvider);
		/// <summary>
		/// Gets the value entered in the <c>selectObject</c> and saves it in the <c>dataAccess</c>
		/// </summary>
		/// <param name="dataAccess">Accesses the configuration file through the test action contained herein.</param>
		/// <param name="selectObject">Unintialized editor showing the value.</param>
		/// <param name="configKey">The resulting key in the configuration file for <c>value</c>.</param>
		/// <param name="stMessage">An error message from parsing the expression in case it was not valid.</param>
		/// <param name="failedControl">The affected control if parsing fails.</param>
		bool SaveSelectObject(ITestDataAccess dataAccess, Controls.ISelectObjectControl selectObject, string configKey, out string stMessage, out Control failedControl);
    }
}
