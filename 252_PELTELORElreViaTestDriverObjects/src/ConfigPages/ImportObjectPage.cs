/*
 * Provides the Windows Forms page that edits an import-object test action: a parent object chosen
 * in an object selection control, and a source file path that is typed in or picked with a file
 * dialog. Both values are stored in the action's configuration under the keys "ObjectParent" and
 * "SourceFileName". Save writes them and Reload reads them back. Validation never looks at the
 * controls directly: it asks the action to validate its stored configuration, then maps each
 * returned configuration message, by key name, onto the control that edits that key. Because of
 * that, each validation pass saves first, and leaving either editor runs the same
 * save-and-validate path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
   /// <summary>
   /// Ties the page to a topic in the test manager's compiled help file.
   /// </summary>
   [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_objects_importobject.htm")]
   public class ImportObjectPage : UserControl,
                                     ITestCaseConfiguratorPage2
   {
      /// <summary>
      /// Created at runtime through the component manager rather than by the designer, so the
      /// constructor has to insert it into the layout; it only offers objects that
      /// ObjectValidators.IsParentObject accepts.
      /// </summary>
      private readonly ISelectObjectControl _selectObjectControl;
      private readonly ITestAction _action;
      /// <summary>
      /// Reads and writes the action's configuration; it is created once from _action and shared by
      /// Save and Reload.
      /// </summary>
      private readonly ITestDataAccess _dataAccess;

      /// <summary>
      /// Designer container that owns the error provider and the tooltip, so both are released
      /// together in Dispose.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.ErrorProvider _errorProvider;
      private System.Windows.Forms.ToolTip _toolTip;
      private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
      private System.Windows.Forms.Label _parentObjectLabel;
      private System.Windows.Forms.TextBox _importFromFileTextBox;
      private System.Windows.Forms.Button _importFromFileButton;
      private System.Windows.Forms.Label _importFromFileLabel;

      public ImportObjectPage(ITestAction action)
      {
         // Must run first, so that _tableLayoutPanel, _errorProvider and the text box exist before
         // the picker is added and the icon padding is set.
         InitializeComponent();

         _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
         _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsParentObject;
         _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
         // Column 1 of row 0, spanning columns 1 and 2, lines the picker up with the text box and
         // browse button that the designer places in row 1, beside the label in column 0.
         _tableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
         _tableLayoutPanel.SetColumnSpan(_selectObjectControl.Control, 2);

         _action = action;
         _dataAccess = Helpers.CreateTestDataAccess(_action);

         // Negative padding draws the error icon 20 pixels in over the text box's right edge
         // instead of outside it.
         _errorProvider.SetIconPadding(_importFromFileTextBox, -20);

         // The text box gets the same handler in InitializeComponent, so leaving either editor
         // saves and revalidates.
         _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
      }

      #region ITestCaseConfiguratorPage Members

      public string PageName
      {
         get
         {
            return null;
         }
      }

      public Control Control
      {
         get 
         { 
            return this; 
         }
      }

      public void Reload()
      {
         // String.Empty is passed as the default, so the controls show empty values for a new
         // action.
         _selectObjectControl.ObjectPath = _dataAccess.ReadString("ObjectParent", String.Empty);
         _importFromFileTextBox.Text = _dataAccess.ReadString("SourceFileName", String.Empty);

         if (_action.Configuration.Count == 0)
            // Save default values to configuration. This must be done because the
            // control actually validates the object paths without executing the action...
            Save();
         // also implicitly force error providers to show/hide their messages
         String stMessage;
         Control failedControl;

         Validate(out stMessage, out failedControl);
      }

      public bool SaveAndValidate(out String stMessage, out Control failedControl)
      {
         // Note: This method may not throw any exceptions, as it is also called in the validation process!
         stMessage = null;
         failedControl = null;

         // Validate reads the action's stored configuration, not the controls, so without this
         // Save, unsaved edits would be checked against the old values.
         Save();

         return Validate(out stMessage, out failedControl);
      }

      // standard commands not used
      public bool CanExecuteStandardCommand(Guid commandGuid)
      {
         return false;
      }

      // standard commands not used
      public void ExecuteStandardCommand(Guid commandGuid)
      {
         // CanExecuteStandardCommand reports false for every command, so any call here is
         // rejected.
         throw new InvalidOperationException("Not supported");
      }
      #endregion


      #region Event handlers

      /// <summary>
      /// Opens a file dialog preset to the path already in the text box, then writes the chosen
      /// file back; the value reaches the configuration only at the next Save.
      /// </summary>
      private void _importFromFileButton_Click(object sender, EventArgs e)
      {
         FileDialog dlg = new OpenFileDialog();

         // FileInfo rejects an empty or malformed path, for example while the text box is still
         // blank; the catch lets the dialog open without a preset folder or file name.
         try
         {
            FileInfo fi = new FileInfo(_importFromFileTextBox.Text);

            dlg.InitialDirectory = fi.DirectoryName;
            dlg.FileName = fi.Name;
         }
         catch (Exception ex)
         {
            System.Diagnostics.Debug.WriteLine(ex.ToString());  // ignore all exceptions here!
         }

         dlg.Title = Strings.Dailog_Title_SelectFileForImport;
         // Extension appended when the user types a file name without one.
         dlg.DefaultExt = "export";
         dlg.Filter = Strings.FileFilter_Export;

         // The dialog is owned by the application's frame window; Cancel leaves the text box
         // unchanged.
         if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            _importFromFileTextBox.Text = dlg.FileName;
      }
      #endregion

      /// <summary>
      /// Writes both keys every time, including empty strings; Reload calls it for an empty
      /// configuration, and SaveAndValidate calls it before each check.
      /// </summary>
      public void Save()
      {
         _dataAccess.UpdateString("ObjectParent", _selectObjectControl.ObjectPath);
         _dataAccess.UpdateString("SourceFileName", _importFromFileTextBox.Text);
      }

      public Boolean CanSave
      {
         get { return true; }
      }

      private Boolean Validate(out String stMessage, out Control failedControl)
      {
         stMessage = null;
         failedControl = null;

         // Both indicators are cleared first, so a field that has become valid loses its old
         // error.
         _selectObjectControl.SetError("");
         _errorProvider.SetError(_importFromFileTextBox, "");

         ICollection<IMessage> validationMessages;
         // The action's own validation is used when it implements IValidateableObject; otherwise
         // the static TestActionImportObject check runs on its configuration.
         IValidateableObject action = _action as IValidateableObject;
         if (action != null)
         {
            action.Validate();
            validationMessages = action.ValidationMessages;
         }
         else
         {
            validationMessages = TestActionImportObject.ValidateConfiguration(_action);
         }
         
         if ((validationMessages == null) || (validationMessages.Count == 0))
            return true;

         foreach (IMessage message in validationMessages)
         {
            IConfigurationMessage cm = message as IConfigurationMessage;
            if (cm != null)
            {
               // Only messages naming "ObjectParent" or "SourceFileName" count; other names, and
               // messages that are not IConfigurationMessage, are skipped and cannot make the
               // result false.
               switch (cm.Name)
               {
                  case "ObjectParent":
                     // The first mapped message alone sets stMessage and failedControl; every
                     // match still sets its indicator, so with two ObjectParent messages the
                     // second text replaces the first.
                     if (failedControl == null)
                     {
                        stMessage = cm.Text;
                        failedControl = _selectObjectControl.Control;
                     }
                     _selectObjectControl.SetError(cm.Text);
                     break;

                  case "SourceFileName":
                     if (failedControl == null)
                     {
                        stMessage = cm.Text;
                        failedControl = _importFromFileTextBox;
                     }
                     _errorProvider.SetError(_importFromFileTextBox, cm.Text);
                     break;
               }
            }
         }

         return (failedControl == null);
      }

      /// <summary>
      /// Runs on Validating of the picker and the text box; the result is ignored and e.Cancel is
      /// left unset, so focus is never held on an invalid field.
      /// </summary>
      private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
      {
         String msg;
         Control failedControl;

         SaveAndValidate(out msg, out failedControl);
      }

      /// <summary> 
      /// Verwendete Ressourcen bereinigen.
      /// </summary>
      /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Vom Komponenten-Designer generierter Code

      /// <summary> 
      /// Erforderliche Methode für die Designerunterstützung. 
      /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportObjectPage));
         this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
         this._toolTip = new System.Windows.Forms.ToolTip(this.components);
         this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
         this._parentObjectLabel = new System.Windows.Forms.Label();
         this._importFromFileTextBox = new System.Windows.Forms.TextBox();
         this._importFromFileButton = new System.Windows.Forms.Button();
         this._importFromFileLabel = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
         this._tableLayoutPanel.SuspendLayout();
         this.SuspendLayout();
         // 
         // _errorProvider
         // 
         this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
         this._errorProvider.ContainerControl = this;
         // 
         // _tableLayoutPanel
         // 
         resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
         this._tableLayoutPanel.Controls.Add(this._parentObjectLabel, 0, 0);
         this._tableLayoutPanel.Controls.Add(this._importFromFileTextBox, 1, 1);
         this._tableLayoutPanel.Controls.Add(this._importFromFileButton, 2, 1);
         this._tableLayoutPanel.Controls.Add(this._importFromFileLabel, 0, 1);
         this._tableLayoutPanel.Name = "_tableLayoutPanel";
         // 
         // _parentObjectLabel
         // 
         resources.ApplyResources(this._parentObjectLabel, "_parentObjectLabel");
         this._parentObjectLabel.Name = "_parentObjectLabel";
         // 
         // _importFromFileTextBox
         // 
         resources.ApplyResources(this._importFromFileTextBox, "_importFromFileTextBox");
         this._importFromFileTextBox.Name = "_importFromFileTextBox";
         this._importFromFileTextBox.Validating += new System.ComponentModel.CancelEventHandler(OnValidating_SaveAndValidate);
         // 
         // _importFromFileButton
         // 
         resources.ApplyResources(this._importFromFileButton, "_importFromFileButton");
         this._importFromFileButton.Name = "_importFromFileButton";
         this._importFromFileButton.UseVisualStyleBackColor = true;
         this._importFromFileButton.Click += new System.EventHandler(this._importFromFileButton_Click);
         // 
         // _importFromFileLabel
         // 
         resources.ApplyResources(this._importFromFileLabel, "_importFromFileLabel");
         this._importFromFileLabel.Name = "_importFromFileLabel";
         // 
         // ImportObjectPage
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._tableLayoutPanel);
         this.Name = "ImportObjectPage";
         ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
         this._tableLayoutPanel.ResumeLayout(false);
         this._tableLayoutPanel.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion
   }
}
