/*
 * A configuration page for an "install message handler" test action. It edits an identifier, a set
 * of expected message patterns and how unknown messages are handled. The pattern editor is a
 * separate control created through the component factory and placed into the layout at runtime.
 * Its patterns and unknown-message mode are moved to and from the action's configuration as
 * strings. The Reload, Save and Validate flow is the same as the other configuration pages: save
 * first, then map validation messages to error indicators.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_system_installmessagehandler.htm")]
    public class InstallMessageHandlerPage : System.Windows.Forms.UserControl, ITestCaseConfiguratorPage2
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _identifierLabel;
        private System.Windows.Forms.TextBox _identifierTextBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        #region Member for neue TestManager-Architektur
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// Created by the constructor from a registered component identifier, not by the designer.
        /// All pattern editing and its error display go through this interface.
        /// </summary>
        private PELTELOR.ElreVia.TestManager.Controls.IMessageHandlingControl _msgHandlingControl;
        private System.Windows.Forms.ToolTip _toolTip;
        #endregion
        public InstallMessageHandlerPage()
        {
            // Erforderlich für die Windows Form-Designerunterstützung.
            InitializeComponent();
        }

        /// <summary>
        /// Puts the handling control in row 1 of the table, spanning both columns and filling the
        /// cell below the identifier row.
        /// </summary>
        public InstallMessageHandlerPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            _msgHandlingControl = ComponentManager.Singleton.InstanceFactory.CreateInstance<IMessageHandlingControl>(PELTELOR.ElreVia.TestDriverSystem.Guids.MessageHandlingControl, null);
            tableLayoutPanel1.Controls.Add(_msgHandlingControl.Control, 0, 1);
            tableLayoutPanel1.SetColumnSpan(_msgHandlingControl.Control, 2);
            _msgHandlingControl.Control.Dock = DockStyle.Fill;
            _errorProvider.SetIconPadding(_identifierTextBox, -20);
        }

        #region Implementation of ITestCAseConfiguratorPage
        public string PageName
        {
            get { return null; }
        }
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }


        public void Reload()
        {
            // Patterns are stored as a single string and rebuilt with IMessagePatterns.Load; an
            // absent entry loads from an empty string.
            _identifierTextBox.Text = _dataAccess.ReadString("Identifier", "");
            IMessagePatterns patterns = TestDriverSystem.Helpers.MessageHandlingFactory.CreateMessagePatterns();
            patterns.Load(_dataAccess.ReadString("Messages", ""));
            _msgHandlingControl.ExpectedMessages = patterns;
            // The unknown-message mode is stored as the enum member's name. A missing, empty or
            // unrecognised name makes Enum.Parse throw, and the catch falls back to Silent.
            string stored = _dataAccess.ReadString("OtherMessages", UnknownMessageHandling.Silent.ToString());
            try
            {
                _msgHandlingControl.UnknownMessageHandling = (UnknownMessageHandling)Enum.Parse(typeof(UnknownMessageHandling), stored);
            }
            catch
            {
                _msgHandlingControl.UnknownMessageHandling = UnknownMessageHandling.Silent;
            }

            // With no configuration stored yet, saving writes the defaults just loaded, so later
            // reads find real entries.
            if (_action.Configuration.Count == 0)
            {	// write default values back to configuration, so we can be sure that Test always works with existing values
                Save();
            }

            string stMessage;
            Control failedControl;
            // The result is ignored; this only shows error indicators on load.
            Validate(out stMessage, out failedControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            Save();

            return Validate(out stMessage, out failedControl);
        }

        #endregion
        #region Implementation of ICommandTarget
        /// <summary>
        /// Delete is offered only while focus is inside the pattern editor, so the command applies
        /// to whatever is selected there.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == PELTELOR.ElreVia.TestDriverSystem.Guids.EditDeleteCommand && _msgHandlingControl.Control.ContainsFocus)
            {
                return true;
            }
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // just ensure that this handler was called with valid paramters
            if (commandGuid == PELTELOR.ElreVia.TestDriverSystem.Guids.EditDeleteCommand && _msgHandlingControl.Control.ContainsFocus)
            {
                _msgHandlingControl.ExecuteEditDelete();
            }
        }
        #endregion

        /// <summary>
        /// Writes the patterns in the string form produced by IMessagePatterns.Save, and the mode
        /// by enum name, the forms Reload reads back.
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("Identifier", _identifierTextBox.Text);
            IMessagePatterns patterns = _msgHandlingControl.ExpectedMessages;
            _dataAccess.UpdateString("Messages", patterns.Save());
            _dataAccess.UpdateString("OtherMessages", _msgHandlingControl.UnknownMessageHandling.ToString());
        }

        public bool CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// Clears the identifier icon and both error areas of the pattern editor, then collects
        /// messages from the action's own validator or from TestRunner. "Messages" and
        /// "OtherMessages" both report the pattern editor as failedControl, but each sets its own
        /// error area. Only the first matching message fills stMessage. True is returned when no
        /// message matched these names.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            _errorProvider.SetError(_identifierTextBox, "");
            _msgHandlingControl.SetErrorForExpectedMessages("");
            _msgHandlingControl.SetErrorForOtherMessages("");
            System.Collections.Generic.ICollection<IMessage> msgList = null;
            // execute global validator
            IValidateableObject v = _action as IValidateableObject;
            if (v != null)
            {	// call action specific validation method
                v.Validate();
                msgList = v.ValidationMessages;
            }
            else
            {	// execute generic validation
                msgList = PELTELOR.ElreVia.TestDriverSystem.TestRunner.Instance.ValidateConfiguration(_action);
            }
            #region evaluate messages for this page's controls
            if (msgList == null || msgList.Count == 0)
                return true;

            foreach (IMessage msg in msgList)
            {
                IConfigurationMessage cfgMsg = msg as IConfigurationMessage;
                if (cfgMsg != null)
                {
                    switch (cfgMsg.Name)
                    {
                        case "Identifier":
                            {
                                if (failedControl == null)
                                {
                                    stMessage = cfgMsg.Text;
                                    failedControl = _identifierTextBox;
                                }
                                _errorProvider.SetError(_identifierTextBox, cfgMsg.Text);
                                break;
                            }
                        case "Messages":
                            {
                                if (failedControl == null)
                                {
                                    stMessage = cfgMsg.Text;
                                    failedControl = _msgHandlingControl.Control;
                                }
                                _msgHandlingControl.SetErrorForExpectedMessages(cfgMsg.Text);
                                break;
                            }
                        case "OtherMessages":
                            {
                                if (failedControl == null)
                                {
                                    stMessage = cfgMsg.Text;
                                    failedControl = _msgHandlingControl.Control;
                                }
                                _msgHandlingControl.SetErrorForOtherMessages(cfgMsg.Text);
                                break;
                            }
                    }
                }
            }
            #endregion
            return failedControl == null;
        }

        /// <summary>
        /// Within this class only the identifier box raises this handler. Edits inside the pattern
        /// editor reach the configuration when a caller runs SaveAndValidate or the identifier box
        /// loses focus.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }
        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Disposes the designer's components container, which holds the error provider and the
        /// tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallMessageHandlerPage));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._identifierLabel = new System.Windows.Forms.Label();
            this._identifierTextBox = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._identifierLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._identifierTextBox, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _identifierLabel
            // 
            resources.ApplyResources(this._identifierLabel, "_identifierLabel");
            this._identifierLabel.Name = "_identifierLabel";
            // 
            // _identifierTextBox
            // 
            resources.ApplyResources(this._identifierTextBox, "_identifierTextBox");
            this._identifierTextBox.Name = "_identifierTextBox";
            this._identifierTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // InstallMessageHandlerPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "InstallMessageHandlerPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
