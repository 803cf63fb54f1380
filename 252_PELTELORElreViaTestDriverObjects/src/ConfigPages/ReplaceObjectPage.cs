/*
 * Provides the Windows Forms page that edits a replace-object test action: the object to replace,
 * picked in an object selection control, and the file that supplies the replacement. The values
 * are stored in the action's configuration as "ObjectPath" and "SourceFileName"; Save writes them
 * and Reload reads them back. The layout fields and designer setup come from the partial class in
 * ReplaceObjectPage.Designer.cs. Validation works on the stored configuration, so each pass saves
 * first and then sends each configuration message, by its key, to the picker or to the text box's
 * error indicator.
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
   [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_f_test_driver_objects.htm")]
   public partial class ReplaceObjectPage : UserControl,
                                      ITestCaseConfiguratorPage2
   {
      /// <summary>
      /// Created at runtime and limited to objects that ObjectValidators.IsParentObject accepts.
      /// </summary>
      private readonly ISelectObjectControl _selectObjectControl;
      private readonly ITestAction _action;
      private readonly ITestDataAccess _dataAccess;

      public ReplaceObjectPage(ITestAction action)
      {
         // Must run before the lines below, which use the panel, text box and error provider that
         // it creates.
         InitializeComponent();

         _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
         _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsParentObject;
         _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
         // Column 1 of row 0, spanning two columns, aligns the picker with the text box and browse
         // button in row 1.
         _tableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
         _tableLayoutPanel.SetColumnSpan(_selectObjectControl.Control, 2);

         _action = action;
         _dataAccess = Helpers.CreateTestDataAccess(_action);

         // Pulls the error icon 20 pixels in over the text box's right edge.
         _errorProvider.SetIconPadding(_importFromFileTextBox, -20);

         // Together with the text box's handler set in the designer file, this makes leaving
         // either editor save and revalidate.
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
         // Empty strings are the defaults, so a new action shows blank fields.
         _selectObjectControl.ObjectPath = _dataAccess.ReadString("ObjectPath", String.Empty);
         _importFromFileTextBox.Text = _dataAccess.ReadString("SourceFileName", String.Empty);

         if (_action.Configuration.Count == 0)
            // Save default values to configuration. This must be done because the
            // control actually validates the object paths without executing the action...
            Save();

         // also implicitly force error providers to show/hide their messages
         String stMessage;
         Control failedControl;

         // The result is discarded; the call only shows or clears the error indicators for the
         // loaded values.
         Validate(out stMessage, out failedControl);
      }

      public bool SaveAndValidate(out String stMessage, out Control failedControl)
      {
         // Note: This method may not throw any exceptions, as it is also called in the validation process!

         stMessage = null;
         failedControl = null;

         Save();

         // Validate reads the action, not the controls, so it must follow Save or unsaved edits
         // would be missed.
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
         throw new InvalidOperationException("Not supported");
      }
      #endregion


      #region Event handlers

      private void _importFromFileButton_Click(object sender, EventArgs e)
      {
         FileDialog dlg = new OpenFileDialog();

         // FileInfo rejects an empty or malformed path; the catch then lets the dialog open
         // without a preset.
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
         dlg.DefaultExt = "export";
         dlg.Filter = Strings.FileFilter_Export;

         // Only an OK result updates the text box; the new path is stored at the next Save.
         if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            _importFromFileTextBox.Text = dlg.FileName;
      }
      #endregion

      public void Save()
      {
         // Both keys are written every time, even when empty.
         _dataAccess.UpdateString("ObjectPath", _selectObjectControl.ObjectPath);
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

         // Clears both indicators before collecting new messages.
         _selectObjectControl.SetError("");
         _errorProvider.SetError(_importFromFileTextBox, "");

         ICollection<IMessage> validationMessages;
         // The action's own validation is used when available; otherwise TestActionReplaceObject
         // checks the configuration.
         IValidateableObject action = _action as IValidateableObject;
         if (action != null)
         {
            action.Validate();
            validationMessages = action.ValidationMessages;
         }
         else
         {
            validationMessages = TestActionReplaceObject.ValidateConfiguration(_action);
         }


         if ((validationMessages == null) || (validationMessages.Count == 0))
            return true;

         foreach (IMessage message in validationMessages)
         {
            IConfigurationMessage cm = message as IConfigurationMessage;
            if (cm != null)
            {
               // Only "ObjectPath" and "SourceFileName" messages count; any other name, or a
               // message that is not a configuration message, is ignored and cannot fail
               // validation.
               switch (cm.Name)
               {
                  case "ObjectPath":
                     // The first mapped message decides stMessage and failedControl; later ones
                     // only update indicator text.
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
      /// Attached to both editors' Validating events; it leaves e.Cancel unset, so focus moves on
      /// even when a value is invalid.
      /// </summary>
      private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
      {
         String msg;
         Control failedControl;

         SaveAndValidate(out msg, out failedControl);
      }
   }
}
