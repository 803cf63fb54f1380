/*
 * Lets the user pick an object and edit code text, and stores both in the action's test data under
 * the keys "POUName" and "ST-Code". Reload copies the stored values into the controls, writes them
 * back if the action has no configuration, and then validates so error markers appear. When either
 * control raises Validating, the page saves and revalidates, so the stored data follows the UI.
 * Validation uses the action itself if it implements IValidateableObject, and otherwise a static
 * checker chosen by the command verb. It then places the returned messages on the matching
 * control's error marker.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
    [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_f_test_driver_objects.htm")]
    public partial class ChangePOUPage : UserControl, ITestCaseConfiguratorPage2, ITestCaseConfiguratorPage
    {
        readonly SynEdControl _synEdControl;
        readonly ISelectObjectControl _selectObjectControl;

        readonly ITestAction _action;
        readonly ITestDataAccess _dataAccess;
        bool _allowEmpty;

        public ChangePOUPage(ITestAction action, string objectLabel, string editorLabel, AllowedObjectDelegate callback, bool allowEmpty = false)
        {
            InitializeComponent();

            _selectObjectLabel.Text = objectLabel;
            // The selector control is created through the component manager and placed in column 1
            // of row 0, beside its label. The editor fills the panel in row 2.
            _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
            _selectObjectControl.AllowedObjectCallback = new PELTELOR.ElreVia.TestManager.Controls.AllowedObjectDelegate(callback);
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _mainTableLayoutPanel.Controls.Add((Control)_selectObjectControl.Control, 1, 0);

            _editorLabel.Text = editorLabel;
            _synEdControl = new SynEdControl();
            _editorPanel.Controls.Add(_synEdControl);
            _synEdControl.Dock = DockStyle.Fill;

            _action = action;
            // Data access is bound to this action once. Save and Reload always go through it.
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            _allowEmpty = allowEmpty;

            // Both controls share one handler, so leaving either of them saves both values, not
            // just the one that was edited.
            _selectObjectControl.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
            _synEdControl.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
        }

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("POUName", "");
            _synEdControl.Text = _dataAccess.ReadString("ST-Code", "");
            
            // If the action has no configuration entries, the values just read are written back
            // before validation runs.
            if(_action.Configuration.Count == 0)
                Save();

            string message;
            Control failedControl;
            // The result is discarded. Reload only needs the error markers that Validate sets as a
            // side effect.
            Validate(out message, out failedControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // The validators receive only the action, so Save must run first or they would check
            // the old stored values instead of the control contents.
            Save();
            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException("Not supported");
        }

        public bool AllowEmpty
        {
            get { return _allowEmpty; }
            set { _allowEmpty = value; }
        }

        public void Save()
        {
            _dataAccess.UpdateString("POUName", _selectObjectControl.ObjectPath);
            _dataAccess.UpdateString("ST-Code", _synEdControl.Text);
        }

        public bool CanSave
        {
            get { return true; }
        }

        bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Both markers are cleared first so that an error disappears once no message names
            // that field.
            _selectObjectControl.SetError("");
            _errorProvider.SetError(_editorLabel, "");

            ICollection<IMessage> msgs;
            IValidateableObject action = _action as IValidateableObject;
            if (action != null)
            {
                action.Validate();
                msgs = action.ValidationMessages;
            }
            else if (_action.Command.Verb == "ChangeDeclaration")
            {
                msgs = TestActionChangeDeclaration.ValidateConfiguration(_action);
            }
            else
            {
                msgs = TestActionChangeImplementation.ValidateConfiguration(_action);
            }
            // A null or empty message collection means the configuration is valid.
            if (msgs == null || msgs.Count == 0)
                return true;

            // Only IConfigurationMessage entries named "POUName" or "ST-Code" count. For the
            // messages POUName "A", POUName "B" and ST-Code "C", stMessage is "A" and
            // failedControl is the selector, because the first match wins. The selector's marker
            // ends as "B" and the editor label's marker shows "C".
            foreach (IMessage msg in msgs)
            {
                IConfigurationMessage cmsg = msg as IConfigurationMessage;
                if (cmsg == null)
                    continue;

                switch (cmsg.Name)
                {
                    case "POUName":
                        if (failedControl == null)
                        {
                            stMessage = cmsg.Text;
                            failedControl = _selectObjectControl.Control;
                        }
                        _selectObjectControl.SetError(cmsg.Text);
                        break;
                    case "ST-Code":
                        if (failedControl == null)
                        {
                            stMessage = cmsg.Text;
                            failedControl = _synEdControl;
                        }
                        _errorProvider.SetError(_editorLabel, cmsg.Text);
                        break;
                }
            }

            // Returns false only if at least one message matched a field. Messages of other kinds
            // or names still return true.
            return failedControl == null;
        }

        /// <summary>
        /// The result is ignored and e.Cancel is never set, so focus can leave a control with
        /// errors. The errors are reported only through the markers.
        /// </summary>
        void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }
    }
}
