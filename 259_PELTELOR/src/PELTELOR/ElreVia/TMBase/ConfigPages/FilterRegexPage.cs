/*
 * Connects a regex filter editor to a test action's stored settings through a FilterRegexModel.
 * Reload loads the model, binds it to the replacement, separator and output-variable text boxes,
 * and copies the regex and input text into the two syntax editors. The radio buttons carry
 * FilterOptions values in their Tag, so one handler maps the checked button to the model's
 * FilterOption. SaveAndValidate copies the editor text back and saves the model.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public partial class FilterRegexPage : UserControl, ITestCaseConfiguratorPage
    {
        private readonly ITestAction _testAction;
        /// <summary>
        /// Shared by the binding source, the radio-button handler and Save, so all of them read and
        /// write the same instance.
        /// </summary>
        private readonly FilterRegexModel _model;
        
        public string PageName { get { return null; } }
        public Control Control { get { return this; } }

        public FilterRegexPage(ITestAction action)
        {
            _testAction = action;
            _model = new FilterRegexModel();
            InitializeComponent();
            //setup the tag values for each radio button used for simplicity
            radioButtonCheckMatch.Tag = FilterRegexModel.FilterOptions.OPTION_CHECK_MATCH;
            // Each Tag must hold a FilterOptions value, because radioButtons_CheckedChanged
            // unboxes it with a direct cast and UpdateCheckBoxes compares against it.
            radioButtonFirstMatch.Tag = FilterRegexModel.FilterOptions.OPTION_FIND_FIRST_MATCH;
            radioButtonAllMatches.Tag = FilterRegexModel.FilterOptions.OPTION_FIND_ALL_MATCHES;
            radioButtonReplace.Tag = FilterRegexModel.FilterOptions.OPTION_REPLACE_MATCHES;
            radioButtonMapNamedGroups.Tag = FilterRegexModel.FilterOptions.OPTION_MAP_NAMED_GROUPS;
            //add the event handlers for checked changed
            foreach (Control c in optionsTableLayoutPanel.Controls)
            {
                // Only radio buttons get the handler; the text boxes in the same panel are
                // skipped.
                if (c is RadioButton)
                {
                    ((RadioButton)c).CheckedChanged += radioButtons_CheckedChanged;
                }
            }

            //setup the syntax highlighting
            //placeholder
            SyntaxStyle placeholderStyle = new SyntaxStyle(synEdControlInput.Properties, System.Drawing.Color.Blue, synEdControlInput.Properties.SyntaxStyles[0].BackgroundColor, System.Drawing.FontStyle.Italic);
            // Slot 1 of each editor's styles is replaced, keeping the background of slot 0 so
            // highlighted tokens blend with plain text.
            synEdControlInput.Properties.SyntaxStyles[1] = placeholderStyle;
            synEdControlInput.Buffer.TokenMarker = new PlaceholderStringTokenMarker();
            //regex
            SyntaxStyle regexStyle = new SyntaxStyle(synEdControlInput.Properties, System.Drawing.Color.Red, synEdControlInput.Properties.SyntaxStyles[0].BackgroundColor, System.Drawing.FontStyle.Regular);
            synEdControlRegex.Properties.SyntaxStyles[1] = regexStyle;
            synEdControlRegex.Buffer.TokenMarker = new RegexTokenMarker();

        }

        public void Reload()
        {
            ((System.ComponentModel.ISupportInitialize)filterRegexModelBindingSource).BeginInit();
            // Loads into the existing model rather than a new one, so the constructor's binding
            // target and field stay the same object.
            _model.Load(TMBaseHelper.CreateDataWrapper(_testAction), null);
            filterRegexModelBindingSource.DataSource = _model;
            ((System.ComponentModel.ISupportInitialize)filterRegexModelBindingSource).EndInit();
            // The two editors are not data-bound, so their text is set by hand after loading.
            synEdControlRegex.Text = _model.Regex;
            synEdControlInput.Text = _model.Input;
            
            // Setting Checked raises CheckedChanged, which writes the option back to the model and
            // enables the matching text box.
            UpdateCheckBoxes(_model.FilterOption);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // The editors are not bound, so their text must be copied into the model before
            // saving.
            _model.Regex = synEdControlRegex.Text;
            _model.Input = synEdControlInput.Text;
            _model.Save(TMBaseHelper.CreateDataWrapper(_testAction));
            failedControl = null;
            stMessage = "";
            // Reports success every time, with an empty message and no failed control.
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        private void radioButtons_CheckedChanged(object sender, EventArgs e)
        {
            // Switching buttons fires this twice, once for the button losing its check and once
            // for the one gaining it; only the checked one updates FilterOption.
            if(sender is RadioButton && ((RadioButton)sender).Checked)
                _model.FilterOption = (FilterRegexModel.FilterOptions)((RadioButton)sender).Tag;

            //different radio buttons have different data maps... i.e. the replace option works with some binding info, while the separator has another
            textBoxReplace.Enabled = (radioButtonReplace.Checked);
            // Recomputed on every call, so a non-radio sender still refreshes which text boxes are
            // enabled.
            textBoxSeparator.Enabled = (radioButtonAllMatches.Checked);
        }

        internal void UpdateCheckBoxes(FilterRegexModel.FilterOptions option)
        {
            foreach (Control c in optionsTableLayoutPanel.Controls)
            {
                if (c is RadioButton)
                {
                    ((RadioButton)c).Checked = ((RadioButton)c).Tag.Equals(option);
                }
            }
        }
    }
}
