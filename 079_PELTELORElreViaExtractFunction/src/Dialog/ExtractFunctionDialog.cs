/*
 * Acts as the view of an extract-function refactoring: it creates an ExtractFunctionModel with
 * itself as listener and keeps that model as both Model and _viewListener. User edits to the name
 * and the return-parameter choice go to the model, and the model pushes back the extracted
 * function text, the rewritten caller with its replaced range, name errors, the parameter table
 * and the candidate return parameters. Two read-only ST editors, built in code after
 * InitializeComponent, show caller and callee. The _bFromController flag marks updates pushed by
 * the model so the change handlers do not send those values back to it.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
    [AssociatedOnlineHelpTopic("elrevia_static_analysis.chm::/_san_cmd_extract_function.htm")]
    public partial class ExtractFunctionDialog : Form, IExtractFunctionModelListener
    {

        /// <summary>
        /// One static provider is shared by both editors of every dialog instance.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new STSnippetTextDocumentProvider();

        #region Fields
        private STSnippetEditor _stCallerEditor;
        private IIECTextEditor7 txt_Caller;

        private STSnippetEditor _stCalleeEditor;
        private IIECTextEditor7 txt_Callee;

        private IExtractFunctionViewListener _viewListener;

        /// <summary>
        /// Counts controls that currently show an error; OK is enabled only while this is zero or
        /// less.
        /// </summary>
        private int _errorCount;

        /// <summary>
        /// True only while SetName or SetReturnParameter writes a control, so the resulting change
        /// events are not forwarded.
        /// </summary>
        private bool _bFromController;
        #endregion

        public ExtractFunctionDialog(ExtractFunctionConfiguration config, IPreCompileContext2 precom)
        {
            // The model exists before the controls do, so anything it must show is pushed later by
            // the Initialize call at the end of the constructor.
            _viewListener = Model = new ExtractFunctionModel(config, precom, this);

            InitializeComponent();


            txt_Callee = APEnvironment.CreateIECTextEditor();
            txt_Callee.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txt_Callee.Control.Location = new System.Drawing.Point(3, 3);
            txt_Callee.Control.Name = "txt_Callee";
            // The editor starts at the panel's client size and its anchors make it follow later
            // panel resizing.
            txt_Callee.Control.Size = splitCode.Panel2.ClientSize;
            txt_Callee.Control.TabIndex = 20;
            _stCalleeEditor = new STSnippetEditor(Guid.Empty, APEnvironment.CreateSTImplementationObject(), new LocalUniqueIdGenerator());
            txt_Callee.Initialize(_stCalleeEditor, null, null, TEXT_DOCUMENT_PROVIDER, MonitoringMode.None, false);
            txt_Callee.EnableInputAssistant = false;
            txt_Callee.ShowPrecompileErrors = false;
            // Text changes only by assigning STContent and calling Reload, as the listener methods
            // below do.
            txt_Callee.ReadOnly = true;
            txt_Callee.Reload();
            splitCode.Panel2.Controls.Add(txt_Callee.Control);

            txt_Caller = APEnvironment.CreateIECTextEditor();
            txt_Caller.Control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txt_Caller.Control.Location = new System.Drawing.Point(3, 3);
            txt_Caller.Control.Name = "txt_Caller";
            txt_Caller.Control.Size = splitCode.Panel1.ClientSize;
            txt_Caller.Control.TabIndex = 19;
            _stCallerEditor = new STSnippetEditor(Guid.Empty, APEnvironment.CreateSTImplementationObject(), new LocalUniqueIdGenerator());
            txt_Caller.Initialize(_stCallerEditor, null, null, TEXT_DOCUMENT_PROVIDER, MonitoringMode.None, false);
            txt_Caller.EnableInputAssistant = false;
            txt_Caller.ShowPrecompileErrors = false;
            txt_Caller.ReadOnly = true;
            txt_Caller.Reload();
            splitCode.Panel1.Controls.Add(txt_Caller.Control);

            txtNewName.Focus();
            // Called last so every update the model pushes lands on fully built controls.
            _viewListener.Initialize();
        }



        public readonly ExtractFunctionModel Model;

        #region Event handler
        private void txtNewName_TextChanged(object sender, System.EventArgs e)
        {
            if (!_bFromController)
            {
                _viewListener.SetName(txtNewName.Text);
            }
        }
        #endregion

        #region IExtractFunctionModelListener
        public void UpdateExtractedFunction(string text)
        {
            _stCalleeEditor.STContent = text;
            txt_Callee.Reload();
        }

        public void UpdateCallContext(string text, int replacedOffset, int replacedLength)
        {
            _stCallerEditor.STContent = text;
            txt_Caller.Reload();

            // The range is computed after Reload so the offset and length refer to the new caller
            // text.
            SourceRange range = _stCallerEditor.GetSourceRange(replacedOffset, replacedLength);

            bool bIsEnabled = txt_Caller.Control.Enabled;
            txt_Caller.Control.Enabled = false;
            txt_Caller.Select(range.Position, range.Length);
            txt_Caller.Control.Enabled = bIsEnabled;
        }

        public void ShowErrorMessage(EEditorPosition position, string message)
        {
            Control relatedControl;
            switch (position)
            {
                case EEditorPosition.NewName:
                    relatedControl = txtNewName;
                    break;
                default:
                    relatedControl = null;
                    break;
            }

            // Only EEditorPosition.NewName maps to a control; any other position is ignored and
            // leaves the error count unchanged.
            if (relatedControl is null)
            {
                return;
            }

            // The count changes only when a control's error goes from empty to set or back.
            // Setting "a" then "b" keeps it at 1, and clearing brings it to 0 and re-enables OK.
            if (string.IsNullOrEmpty(message))
            {
                // ClearError
                if (!string.IsNullOrEmpty(errorProvider.GetError(relatedControl)))
                {
                    _errorCount--;
                }
            }
            else
            {
                // SetError
                if (string.IsNullOrEmpty(errorProvider.GetError(relatedControl)))
                {
                    _errorCount++;
                }
            }

            errorProvider.SetError(txtNewName, message);
            btnOK.Enabled = _errorCount <= 0;
        }

        public void SetName(string newName)
        {
            _bFromController = true;
            // The finally block clears the flag even if the assignment throws, so later user edits
            // are still forwarded.
            try
            {
                txtNewName.Text = newName;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void SetParameterTableModel(ParameterListModel tableModel)
        {
            ttv_Parameters.Model = tableModel;
            // The table model also gets a reference back to the view that displays it.
            tableModel.SetTreeTableView(ttv_Parameters);
        }

        public void SetReturnParameter(string name)
        {
            _bFromController = true;
            try
            {
                int index = combo_OutputParameter.FindStringExact(name);
                // A name not in the list gives -1 and falls back to the empty first entry.
                combo_OutputParameter.SelectedIndex = index < 0 ? 0 : index;
            }
            finally
            {
                _bFromController = false;
            }
        }

        private void combo_OutputParameter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                // The empty first entry is passed on as an empty string.
                _viewListener.SetReturnParameter((string)combo_OutputParameter.SelectedItem);
            }
        }

        public void SetPossibleReturnParameters(string[] names)
        {
            // The selection set here is not covered by _bFromController, so any index change it
            // causes reaches the model through the change handler.
            combo_OutputParameter.BeginUpdate();
            var selected = (string)combo_OutputParameter.SelectedItem;
            combo_OutputParameter.Items.Clear();
            combo_OutputParameter.Items.Add(string.Empty);
            combo_OutputParameter.Items.AddRange(names);

            int iNewIndex = combo_OutputParameter.FindStringExact(selected);
            // Only a real name (index above 0) is kept. With "a" selected and new names ["b",
            // "a"], the items become ["", "b", "a"] and index 2 is reselected; a missing or empty
            // previous choice falls back to 0.
            if (iNewIndex > 0)
            {
                combo_OutputParameter.SelectedIndex = iNewIndex;
            }
            else
            {
                combo_OutputParameter.SelectedIndex = 0;
            }
            combo_OutputParameter.EndUpdate();
        }

        private void btn_Reset_Click(object sender, EventArgs e)
        {
            // Restoring the parameters is left to the model, which pushes the results back through
            // the listener methods.
            _viewListener.ResetParameters();
        }
        #endregion

    }
}
