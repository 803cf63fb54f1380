/*
 * Provides a WinForms configuration page that edits one setting of a test action, the application
 * start timeout, through a single text box. The constructor that takes an action creates the data
 * access object. Reload and Save read and write the text under the key "ApplicationStartTimeout"
 * through that object. Leaving the text box raises Validating, which saves the text and then
 * validates the action. Validation shows only messages named "ApplicationStartTimeout" on the
 * error provider. The parameterless constructor leaves the action and data access null, so Reload
 * and Save need the other constructor.
 */
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Targeting;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Editor;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.TestManager.Validation;
    
    /// <summary>
    /// StartActiveApplication.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_online_startactiveapplication.htm")]
    public class StartActiveApplicationPage : UserControl, ITestCaseConfiguratorPage2, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Test action whose configuration this page edits; it is also the object that gets
        /// validated.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// Reads and writes the action's configuration values by key; Reload and Save both go
        /// through it.
        /// </summary>
        private readonly ITestDataAccess _dataAccess;
        private global::System.ComponentModel.IContainer components;
        private TableLayoutPanel _tableLayoutPanel;
        private Label _timeoutLabel;
        private TextBox _timeoutTextBox;
        private ErrorProvider _errorProvider;
        private ToolTip _toolTip;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StartActiveApplicationPage()
        {
            // Builds the controls and attaches the Validating handler; the action constructor
            // relies on _errorProvider existing afterwards.
            InitializeComponent();
        }

        #region ITestCaseConfiguratorPage2 Members

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is supported, so ExecuteStandardCommand is never meant to be
            // reached.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException( Strings.Error_NotSupported );
        }

        #endregion

        #region ITestCaseConfiguratorPage Members

        /// <summary>
        /// Gibt den Namen der Seite an. Wenn leer wird kein Tab-Platzhalter angelegt.
        /// </summary>
        public string PageName
        {
            // Per the summary, a null name means no tab placeholder is created for this page.
            get { return null; }
        }

        /// <summary>
        /// Gibt das Control für diese Seite zurück.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public StartActiveApplicationPage(ITestAction action) : this()
        {
            _action = action;
            // this() has already run, so the controls exist when the icon padding is set after
            // this line.
            _dataAccess = Helpers.CreateTestDataAccess(action);
            
            // hack: Das ErrorProvider.Icon wird im Aero-Design sehr nahe an dem TextBox.Text gezeichnet. 
            // Man erhält kein förmchenes "selbes Aussehen" wie wenn man einfach ein solches Icon auf 
            // eine Form aufs WinForms-Designer aufzieht.
            // http://support.microsoft.com/?scid=kb%3Ben-us%3B873126&x=11&y=19
            _errorProvider.SetIconPadding( _timeoutTextBox, -20 );
        }

        /// <summary>
        /// Überschreibt die internen Werte der Seite mit Hilfe der vorhandenen TestAction.
        /// </summary>
        public void Reload()
        {
            // Passes "1000" as the default text when reading the stored timeout.
            _timeoutTextBox.Text = _dataAccess.ReadString( "ApplicationStartTimeout", "1000" );
            
			// If the action has no configuration entries yet, the shown value (for example the
			// default "1000") is written back so the action and the page agree.
			if (_action.Configuration.Count == 0)
				Save();
			string s;
			Control c;
            // The results are discarded; the call only sets or clears the error icon.
            Validate( out s, out c );
        }

        /// <summary>
        /// Validiert die Konfigurationsseite und schreibt ggf. veränderte Werte in die TestAction zurück.
        /// </summary>
        /// <returns>false : wenn die Daten wegen Inkonsistenzen nicht gespeichert werden konnten.</returns>
        public bool SaveAndValidate( out string stMessage, out Control failedControl )
        {
            stMessage = null;
            failedControl = null;
            // Save must come first because Validate checks the action's stored configuration, not
            // the text box.
            Save();
            return Validate( out stMessage, out failedControl );
        }

        /// <summary>
        /// Speichert die Seite in das Action-Object
        /// </summary>
        public void Save()
        {
            // The text is stored unparsed; an entry like "abc" is saved and only flagged by
            // validation.
            _dataAccess.UpdateString( "ApplicationStartTimeout", _timeoutTextBox.Text );
        }

        public bool CanSave
        {
            get { return true; }
        }
        #endregion
        
        private bool Validate( out string stMessage, out Control failedControl )
        {
            stMessage = null;
            failedControl = null;
            
            // Clears any earlier error, so a corrected value removes the icon.
            _errorProvider.SetError( _timeoutTextBox, "" );

            ICollection<IMessage> messages;
            // Uses the action's own validation when it has one; otherwise the TestRunner validates
            // the configuration.
            IValidateableObject param = _action as IValidateableObject;
            if( param != null )
            {
                param.Validate();
                messages = param.ValidationMessages;
            }
            else
            {
                messages = TestRunner.Instance.ValidateConfiguration( _action );
            }
            
            // No messages at all counts as valid.
            if( messages == null || messages.Count == 0 )
                return true;

            foreach( var message in messages )
            {
                IConfigurationMessage cfgMessage = message as IConfigurationMessage;
                // Messages for other settings are ignored, so they alone never make this method
                // return false.
                if( cfgMessage != null && cfgMessage.Name == "ApplicationStartTimeout" )
                {
                    // The first matching message becomes the returned text; each later match
                    // replaces the error provider text, so the icon shows the last one.
                    if( failedControl == null )
                    {
                        stMessage = cfgMessage.Text;
                        failedControl = _timeoutTextBox;
                    }
                    
                    _errorProvider.SetError( _timeoutTextBox, cfgMessage.Text );
                }
            }
            
            return failedControl == null;
        }
        
        /// <summary>
        /// handles the event before the _timeoutTextBox is leaved - validates the entered text
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            // e.Cancel is not set, so focus can leave the box even when the value is invalid; the
            // error icon marks it instead.
            SaveAndValidate( out stMessage, out failedControl );
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the error provider and tooltip, so disposing it releases both.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }
        
        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Places the label and text box in one table row, applies localized resources and attaches
        /// the Validating handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(StartActiveApplicationPage));
            this._tableLayoutPanel = new TableLayoutPanel();
            this._timeoutLabel = new Label();
            this._timeoutTextBox = new TextBox();
            this._errorProvider = new ErrorProvider(this.components);
            this._toolTip = new ToolTip(this.components);
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(_tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._timeoutLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._timeoutTextBox, 1, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";

            resources.ApplyResources(_timeoutLabel, "_timeoutLabel");
            this._timeoutLabel.Name = "_timeoutLabel";

            resources.ApplyResources(_timeoutTextBox, "_timeoutTextBox");
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);

            _errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "StartActiveApplicationPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout(); 
         }
        #endregion
    }
}
