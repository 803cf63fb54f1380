// Stand-in of the host's test manager plug-in (type SaveGuiToConfigHelper): a plain replacement so the test drivers compile and run; not the real host.
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TestManager.Controls;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Reads the value of a configuration page's control, checks it (a number as the parameters ask, an IEC
    /// expression through the language model's parser, an object path that is not empty), shows the error beside the
    /// control (the error provider, the object field's own error) or clears it, and stores the value in the test step
    /// under the key (numbers as invariant text).
    /// </summary>
    [TypeGuid("{2122751C-C0CE-4DE1-ADC6-D70B165E8193}")]
    public class SaveGuiToConfigHelper : ISaveGuiToConfigHelper
    {
        public bool GetIECTextEditor(ISingleLineIECTextEditor iecTextEditor, out string value, out string stMessage, out Control failedControl, ErrorProvider errorProvider)
        {
            value = iecTextEditor.Text ?? string.Empty;
            stMessage = null;
            if (!IsExpression(value))
                stMessage = string.Format(CultureInfo.CurrentCulture, "'{0}' is no valid IEC expression.", value);
            else
                value = value.Trim();
            return Report(iecTextEditor.Control, stMessage, out failedControl, errorProvider);
        }

        public bool GetNumericUpDown(NumericUpDown upDown, out decimal value, bool checkForNonNegative, bool checkForNonZero, out string stMessage, out Control failedControl, ErrorProvider errorProvider)
        {
            value = upDown.Value;
            stMessage = null;
            if (checkForNonNegative && value < 0)
                stMessage = string.Format(CultureInfo.CurrentCulture, "The value {0} must not be negative.", value);
            else if (checkForNonZero && value == 0)
                stMessage = "The value must not be zero.";
            return Report(upDown, stMessage, out failedControl, errorProvider);
        }

        public bool GetTextBox(TextBox textBox, out string value, out string stMessage, out Control failedControl, ErrorProvider errorProvider)
        {
            value = textBox.Text ?? string.Empty;
            stMessage = null;
            return Report(textBox, null, out failedControl, errorProvider);
        }

        public bool GetSelectObject(ISelectObjectControl selectObject, out string value, out string stMessage, out Control failedControl)
        {
            value = (selectObject.ObjectPath ?? string.Empty).Trim();
            stMessage = value.Length == 0 ? "No object is selected." : null;
            selectObject.SetError(stMessage ?? string.Empty);
            failedControl = stMessage == null ? null : selectObject.Control;
            return stMessage == null;
        }

        public bool SaveIECTextEditor(ITestDataAccess dataAccess, ISingleLineIECTextEditor iecTextEditor, string configKey, out string stMessage, out Control failedControl, ErrorProvider errorProvider)
        {
            if (!GetIECTextEditor(iecTextEditor, out string value, out stMessage, out failedControl, errorProvider))
                return false;
            dataAccess.UpdateString(configKey, value);
            return true;
        }

        public bool SaveNumericUpDown(ITestDataAccess dataAccess, NumericUpDown upDown, string configKey, bool checkForNonNegative, bool checkForNonZero, out string stMessage, out Control failedControl, ErrorProvider errorProvider)
        {
            if (!GetNumericUpDown(upDown, out decimal value, checkForNonNegative, checkForNonZero, out stMessage, out failedControl, errorProvider))
                return false;
            // "G29" leaves out trailing zeros, so a whole number is stored as an integer ("200", not "200.0").
            dataAccess.UpdateString(configKey, value.ToString("G29", CultureInfo.InvariantCulture));
            return true;
        }

        public bool SaveTextBox(ITestDataAccess dataAccess, TextBox textBox, string configKey, out string stMessage, out Control failedControl, ErrorProvider errorProvider)
        {
            if (!GetTextBox(textBox, out string value, out stMessage, out failedControl, errorProvider))
                return false;
            dataAccess.UpdateString(configKey, value);
            return true;
        }

        public bool SaveSelectObject(ITestDataAccess dataAccess, ISelectObjectControl selectObject, string configKey, out string stMessage, out Control failedControl)
        {
            if (!GetSelectObject(selectObject, out string value, out stMessage, out failedControl))
                return false;
            dataAccess.UpdateString(configKey, value);
            return true;
        }

        /// <summary>Shows the message beside the control (or clears it when there is none); true when there is none.</summary>
        static bool Report(Control control, string stMessage, out Control failedControl, ErrorProvider errorProvider)
        {
            errorProvider?.SetError(control, stMessage ?? string.Empty);
            failedControl = stMessage == null ? null : control;
            return stMessage == null;
        }

        /// <summary>Whether the language model's parser reads the text as one expression with no error in it.</summary>
        static bool IsExpression(string stText)
        {
            ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
            var parser = lmm.CreateParser(lmm.CreateScanner(stText, false, false, false, false)) as IParser2;
            return parser != null && IsValid(parser.ParseExpression());
        }

        static bool IsValid(IExpression expression)
        {
            switch (expression)
            {
                case null:
                case IErrorExpression _:
                    return false;
                case IOperatorExpression op:
                    foreach (IExpression operand in op.Operands)
                        if (!IsValid(operand))
                            return false;
                    return true;
                default:
                    return true;
            }
        }
    }
}
