/*
 * Shows the general attributes of a test table in text boxes and a failure-mode combo box, and
 * writes edits back to the table. Initialize must be called once with the owning editor. It
 * subscribes to the editor's Reloading and ObjectSet events, which refill the fields through
 * UpdateContents, and to Saving, which copies them back through Save. Each field's Validating
 * handler also saves at once and rechecks the testee name against project objects, showing
 * problems on the error provider. Copy, paste, delete and the forces and invariants models are
 * passed to the embedded forces/invariants control, and forces take priority.
 */
#region usings
using System;

using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;

using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using ComponentResourceManager = System.ComponentModel.ComponentResourceManager;
#endregion


namespace PELTELOR.ElreVia.TestTableEditor
{
    [ExcludeFromCodeCoverage]
    [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_obj_testtable_global_information.htm")]
    public partial class TestTableInformationControl : UserControl
    {
        #region Ctors

        /// <summary>
        /// Standard constructor.  Initializes components.
        /// </summary>
        public TestTableInformationControl()
        {
            InitializeComponent();
        }
        #endregion Ctors


        #region Initialize
        /// <summary>
        /// Owning editor. It supplies the readable and modifiable table instances, the project
        /// handle and the table's own object guid.
        /// </summary>
        private TestTableEditor _parent;

        internal void Initialize(TestTableEditor parent)
        {
            _parent = parent;

            _parent.Reloading += EditorReloading;
            _parent.ObjectSet += EditorObjectSet;
            _parent.Saving += EditorSaving;

            // The same full failure-mode helper later maps the stored value to a combo index in
            // UpdateContents and back in Save, so both directions stay consistent.
            _cbFailureMode.UseHelper(TableView.FailureModeHelper.Full);

            _initsForcesInvariants.Initialize(parent, true);
            
            // The browse button sits in the cell to the right of the testee box, so the error icon
            // is placed on its left side.
            _errPvdr.SetIconAlignment(_testeeTextBox, ErrorIconAlignment.MiddleLeft);
        }

        #region Update Display
        /// <summary>
        /// Fills every field from the readable instance. When there is no table, it clears them all
        /// and resets the combo to index 0.
        /// </summary>
        private void UpdateContents()
        {
            var table = _parent.GetInstanceToRead();

            if (table != null)
            {
                _nameTextBox.Text = table.Name;
                _descriptionTextBox.Text = table.Comment;
                _testeeTextBox.Text = table.Testee;
                // Rechecks the testee right after its name is loaded, so the error icon matches
                // the newly shown name.
                CheckSelectedTestee();
                _timeoutTextBox.Text = table.Timeout;
                // Joins with a bare comma, so ["A","B"] becomes "A,B", which Save splits back. A
                // null or empty list gives empty text.
                if ((null != table.Categories) && (0 < table.Categories.Count))
                    _categoriesTextBox.Text = string.Join(",", table.Categories);
                else
                    _categoriesTextBox.Text = "";

                _testCaseTimeoutTextBox.Text = table.TestCaseTimeout;
                _cbFailureMode.SelectedIndex = TableView.FailureModeHelper.Full.GetIndex(table.FailureMode);
                
                _initsForcesInvariants.Reload(table);
            }
            else
            {
                _nameTextBox.Text = "";
                _descriptionTextBox.Text = "";
                _testeeTextBox.Text = "";
                _timeoutTextBox.Text = "";
                _categoriesTextBox.Text = "";
                _testCaseTimeoutTextBox.Text = "";
                _cbFailureMode.SelectedIndex = 0;
                
                _initsForcesInvariants.Reload(null);
            }
        }

        #region EventHandlers

        private void EditorObjectSet(object sender, ObjectEventArgs e)
        {
            UpdateContents();
        }

        private void EditorReloading(object sender, EventArgs e)
        {
            UpdateContents();
        }

        /// <summary>
        /// Writes the fields back only when the editor provides a modifiable instance.
        /// </summary>
        private void EditorSaving(object sender, EventArgs e)
        {
            var table = _parent.GetInstanceToModify();
            if (table != null)
                Save(table);
        }

        /// <summary>
        /// Select a location where text was found from search
        /// </summary>
        /// <param name="nPosition">the location found</param>
        /// <param name="nLength">the length of the found string</param>
        internal void Select(long nPosition, int nLength)
        {
            // Only the two timeout attributes are handled. A position that matches neither leaves
            // the focus unchanged. nLength is not used, and the whole box text is selected.
            var lmPosition = APEnvironment.LMPosition;

            if (lmPosition.IsTableAttribute(nPosition, LMPositionTable.Timeout))
            {
                _timeoutTextBox.Focus();
                _timeoutTextBox.SelectAll();
            }
            else if (lmPosition.IsTableAttribute(nPosition, LMPositionTable.TestCaseTimeout))
            {
                _testCaseTimeoutTextBox.Focus();
                _testCaseTimeoutTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Any validated field saves all fields, not only the one that changed.
        /// </summary>
        private void InputValidating(object sender, CancelEventArgs e)
        {
            var table = _parent.GetInstanceToModify();
            if (table == null)
            {
                // With no modifiable instance, cancelling keeps the focus in the field that is
                // being left.
                e.Cancel = true;
                return;
            }
            CheckSelectedTestee();
            Save(table);
        }

        /// <summary>
        /// Resolves the testee name to an object guid and sets or clears the testee error. A blank
        /// name returns without touching the error.
        /// </summary>
        private void CheckSelectedTestee()
        {
            if (string.IsNullOrWhiteSpace(_testeeTextBox.Text))
            {
                return;
            }
            var testeeGuid = Guid.Empty;

            // Looks up every object in the editor's project with this name. The count decides the
            // branch: none, exactly one, or several.
            var allObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(_parent.ProjectHandle, _testeeTextBox.Text);

            if (!allObjectGuids.Any())
            {
                _errPvdr.SetError(_testeeTextBox, Strings.CheckTestee_NoTestee);
                return;
            }
            else if (allObjectGuids.Length == 1)
            {
                testeeGuid = allObjectGuids[0];
            }
            else
            {
                // There are multiple objects with that name in the project (e.g. device/application sub trees).
                // Try to find the object in the same scope as the test table.
                var parentApplication = APEnvironment.ObjectManagerUtilities.FindOwningObject(_parent.ProjectHandle, _parent.ObjectGuid, typeof(IApplicationObject));
                // The first candidate owned by the same application as the table wins. If none
                // matches, testeeGuid stays Guid.Empty.
                foreach (var guid in allObjectGuids)
                {
                    var application = APEnvironment.ObjectManagerUtilities.FindOwningObject(_parent.ProjectHandle, guid, typeof(IApplicationObject));
                    if (application == parentApplication)
                    {
                        testeeGuid = guid;
                        break;
                    }
                }
            }

            // Now check whether a corresponding signature with in-outs exists.
            foreach (var preCompileContext in APEnvironment.LanguageModelMgr.PrecompileContexts)
            {
                // In each precompile context, only the first signature with this guid is checked.
                // The first one found with in-outs sets the error and stops the check.
                var signatures = preCompileContext.AllSignatures.FirstOrDefault(s => s.ObjectGuid == testeeGuid);
                if (signatures != null && signatures.InOuts.Any())
                {
                    _errPvdr.SetError(_testeeTextBox, Strings.CheckTestee_InOutNotSupported);
                    return;
                }
            }

            // An empty message removes the error icon, which is reached only when a testee exists
            // and has no in-outs.
            _errPvdr.SetError(_testeeTextBox, string.Empty);
        }
        #endregion EventHandlers

        /// <summary>
        /// Copies every field into the writable table and replaces the category list completely.
        /// </summary>
        private void Save(ITestTableObject writeable)
        {
            writeable.Name = _nameTextBox.Text;
            writeable.Comment = _descriptionTextBox.Text;
            writeable.Testee = _testeeTextBox.Text;
            writeable.Timeout = _timeoutTextBox.Text;
            writeable.Categories.Clear();
            // Splits, trims and drops empty parts, so " A, ,B," yields ["A","B"].
            string[] tmp = _categoriesTextBox.Text.Split(',');
            for (int index = 0; index < tmp.Length; index++)
            {
                string category = tmp[index].Trim();
                if (category.Length > 0)
                {
                    writeable.Categories.Add(category);
                }
            }
            writeable.TestCaseTimeout = _testCaseTimeoutTextBox.Text;
            // Turns the combo index back into the stored failure-mode value through the same
            // helper used when loading.
            writeable.FailureMode = TableView.FailureModeHelper.Full.GetStorageValue(_cbFailureMode.SelectedIndex);
        }
        #endregion Update Display
        #endregion Initialize

        #region Input, CutCopyPaste, Goto

        /// <summary>
        /// Exposes the model of the embedded forces list.
        /// </summary>
        internal AssignmentListModel ForcesModel
        {
            get
            {
                return _initsForcesInvariants.Forces.Model;
            }
        }

        internal CheckListModel InvariantsModel
        {
            get
            {
                return _initsForcesInvariants.Invariants.Model;
            }
        }

        /// <summary>
        /// True if either embedded list can copy. Paste and delete below follow the same
        /// either-list rule.
        /// </summary>
        internal bool CanCopy
        {
            get
            {
                return _initsForcesInvariants.Forces.CanCopy ||
                    _initsForcesInvariants.Invariants.CanCopy;
            }
        }

        internal bool CanPaste
        {
            get
            {
                return _initsForcesInvariants.Forces.CanPaste ||
                     _initsForcesInvariants.Invariants.CanPaste;
            }
        }

        internal bool CanDelete
        {
            get
            {
                return _initsForcesInvariants.Forces.CanDelete ||
                    _initsForcesInvariants.Invariants.CanDelete;
            }
        }

        /// <summary>
        /// Forces are tried first, and invariants only if forces cannot copy. Returns false when
        /// neither can.
        /// </summary>
        internal bool Copy()
        {
            if (_initsForcesInvariants.Forces.CanCopy)
                return _initsForcesInvariants.Forces.Copy();
            if (_initsForcesInvariants.Invariants.CanCopy)
                return _initsForcesInvariants.Invariants.Copy();
            return false;
        }

        /// <summary>
        /// At most one list pastes, and forces take priority.
        /// </summary>
        internal void Paste()
        {
            if (_initsForcesInvariants.Forces.CanPaste)
                _initsForcesInvariants.Forces.Paste();
            else if (_initsForcesInvariants.Invariants.CanPaste)
                _initsForcesInvariants.Invariants.Paste();
        }

        /// <summary>
        /// At most one list deletes, and forces take priority.
        /// </summary>
        internal void Delete()
        {
            if (_initsForcesInvariants.Forces.CanDelete)
                _initsForcesInvariants.Forces.Delete();
            else if (_initsForcesInvariants.Invariants.CanDelete)
                _initsForcesInvariants.Invariants.Delete();
        }
        #endregion Input, CutCopyPaste, Goto

        #region Testee selection
        private void _testeeButton_Click(object sender, EventArgs e)
        {
            // Opens the input assistant limited to InputAssistCategories in the primary project,
            // with the testee box as the target. A null or blank result leaves the text unchanged.
            var result = APEnvironment.InputAssistantService.Invoke(InputAssistCategories, null, null, null, null, null, APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, _testeeTextBox);

            if (!string.IsNullOrWhiteSpace(result))
            {
                _testeeTextBox.Text = result;
            }
        }

        /// <summary>
        /// Built lazily once and shared by every instance of the control.
        /// </summary>
        private static IInputAssistantCategory[] s_inputAssistCategories;

        static public IInputAssistantCategory[] InputAssistCategories
        {
            get
            {
                if (s_inputAssistCategories == null)
                {
                    var pouAssist = APEnvironment.CreatePOUsInputAssistantCategory();
                    // A single entry that combines the PROGACTION and FUNCTION_BLOCK flags with a
                    // bitwise OR.
                    pouAssist.POUTypes = new Operator[] { Operator.PROGACTION | Operator.FUNCTION_BLOCK };
                    pouAssist.SetFlag(CategoryFlags.BrowseMode, false);
                    s_inputAssistCategories = new IInputAssistantCategory[] { pouAssist };
                }
                return s_inputAssistCategories;
            }
        }
        #endregion
    }
}
