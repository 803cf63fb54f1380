/*
 * Provides the Windows Forms page that edits a list of object paths for a select-objects test
 * action, using a custom-path object list control docked to fill the page. The list is stored as a
 * count under "NumObjects" plus one string per entry under "ObjectPath_0", "ObjectPath_1" and so
 * on. Save keeps these keys in step with the control, and Reload rebuilds the array from them.
 * Validation runs on the stored configuration after a save, and every message about the count or
 * about an entry is gathered into the list control's single error indicator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
   [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_objects_selectobjects.htm")]
   public class SelectObjectsPage : UserControl,
                                     ITestCaseConfiguratorPage2
   {
      /// <summary>
      /// Created at runtime through the component manager and added to the page's own Controls; the
      /// designer code adds no other child.
      /// </summary>
      private ISelectObjectsAddCustomPathControl _selectObjectsControl;

      private readonly ITestAction _action;
      private readonly ITestDataAccess _dataAccess;

      private System.ComponentModel.IContainer components = null;

      public SelectObjectsPage(ITestAction action)
      {
         InitializeComponent();

         _selectObjectsControl = ComponentManager.Singleton.CreateInstance<ISelectObjectsAddCustomPathControl>(Guids.SelectObjectsAddCustomPathControl);
         // Caption comes from the string resources rather than from the designer.
         _selectObjectsControl.ObjectsLabel = Strings.Action_SelectObjects_ObjectsLabel;
         _selectObjectsControl.Control.Dock = DockStyle.Fill;
         this.Controls.Add(_selectObjectsControl.Control);

         _action = action;
         _dataAccess = Helpers.CreateTestDataAccess(_action);

         // Leaving the list control saves and revalidates.
         _selectObjectsControl.Control.Validating += OnValidating_SaveAndValidate;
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
         get { return this; }
      }

      public void Reload()
      {
         // number of configured objects
         int numObjects = _dataAccess.ReadInt("NumObjects", 0);
         // The count defaults to 0, so a new action yields an empty array; for a count of 3,
         // ObjectPath_0, ObjectPath_1 and ObjectPath_2 are read.
         String[] names = new String[numObjects];
         for (int i = 0; i < numObjects; i++)
            names[i] = _dataAccess.ReadString(string.Format("ObjectPath_{0}", i));

         _selectObjectsControl.ObjectPaths = names;

         // Runs after the control is filled, so the defaults it saves are the control's current
         // paths.
         if (_action.Configuration.Count == 0)
            // Save default values to configuration. This must be done because the
            // control actually validates the object paths without executing the action...
             Save();
          
         String stMessage;
         Control failedControl;
         // The result is discarded; the call only refreshes the error indicator.
         Validate(out stMessage, out failedControl);
      }

      public Boolean SaveAndValidate(out String stMessage, out Control failedControl)
      {
         // Note: This method may not throw any exceptions, as it is also called in the validation process!

         stMessage = null;
         failedControl = null;

         // Validation looks at the stored keys, not at the control, so this must come first.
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
         throw new InvalidOperationException("Not supported");
      }
      #endregion

      public void Save()
      {
         // Save positions of selected objects
         String[] names = _selectObjectsControl.ObjectPaths;

         // Kill old entries if the number of objects has decreased
         int oldNumObjects = _dataAccess.ReadInt("NumObjects", -1);
         // A missing count reads as -1, so nothing is removed on the first save. Example: stored
         // count 5 and a new list of 2 removes ObjectPath_2 to ObjectPath_4, then NumObjects
         // becomes 2 and ObjectPath_0 and ObjectPath_1 are rewritten.
         if (oldNumObjects > names.Length)
         {
            // remove old entries:
            for (int i = names.Length; i < oldNumObjects; i++)
               _dataAccess.Remove(string.Format("ObjectPath_{0}", i));
         }

         // number of configured objects
         _dataAccess.UpdateInt("NumObjects", names.Length);

         // Every remaining entry is rewritten, so a reordering in the control is stored as well.
         for (int i = 0; i < names.Length; i++)
            _dataAccess.UpdateString(string.Format("ObjectPath_{0}", i), names[i]);
      }

      public Boolean CanSave
      {
         get { return true; }
      }

      private Boolean Validate(out String stMessage, out Control failedControl)
      {
         stMessage = null;
         failedControl = null;

         // Cleared first, so an old message vanishes once the list is valid.
         _selectObjectsControl.SetError("");

         ICollection<IMessage> validationMessages;
         // The action's own validation is used when it implements IValidateableObject; otherwise
         // TestActionSelectObjects checks the configuration.
         IValidateableObject action = _action as IValidateableObject;
         if (action != null)
         {
            action.Validate();
            validationMessages = action.ValidationMessages;
         }
         else
         {
            validationMessages = TestActionSelectObjects.ValidateConfiguration(_action);
         }
         
         if ((validationMessages == null) || (validationMessages.Count == 0))
            return true;

         // collect errors for object selection
         System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

         foreach (IMessage message in validationMessages)
         {
            IConfigurationMessage cm = message as IConfigurationMessage;
            if (cm != null)
            {
               // A count message is shown at once; entry messages are collected and shown later
               // joined by newlines, which replaces the count message when both occur.
               if (cm.Name == "NumObjects")
               {
                  if (failedControl == null)
                  {
                     stMessage = cm.Text;
                     failedControl = _selectObjectsControl.Control;
                  }
                  _selectObjectsControl.SetError(cm.Text);
               }
               else if (cm.Name.StartsWith("ObjectPath_"))
               {
                  // The first message of either kind sets stMessage and failedControl, and both
                  // point at the list control; messages with other names are ignored.
                  if (failedControl == null)
                  {
                     stMessage = cm.Text;
                     failedControl = _selectObjectsControl.Control;
                  }

                  errors.Add(cm.Text);
               }
            }
         }

         if (errors.Count > 0)
            _selectObjectsControl.SetError(string.Join("\n", errors));

         return (failedControl == null);
      }

      /// <summary>
      /// The result is ignored and e.Cancel stays unset, so focus is never held on the list.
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectObjectsPage));
         this.SuspendLayout();
         // 
         // $this
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Name = "SelectObjectsPage";
         this.ResumeLayout(false);

      }

      #endregion
   }
}
