/*
 * Exports the current parameter list to XML, WR5 worklist and DW5 download list files, runs the
 * list conversion workflow, and keeps menu and hint state up to date. Each export reads the view
 * model through getViewModel(false). The WR5 and DW5 paths first map each device reference to an
 * address for the mapping dialog, then ask for a file name with a save dialog whose state is
 * restored and saved under _exportFileStateGuid. In a conversion, settings from a dialog create a
 * converter whose log entries go into the message storage. The result either replaces this list's
 * entries with an undo action or becomes a new list in the project.
 */
using ALDARIO.Combivis.Base.ALDARIODeviceTree;
using ALDARIO.Combivis.Base.ParameterList.Conversion;
using ALDARIO.Combivis.Base.ParameterList.Conversion.Converters;
using ALDARIO.Combivis.Base.ParameterList.Editor.Controls;
using ALDARIO.Combivis.Base.ParameterList.Editor.Controls.DeviceSelector;
using ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo;
using ALDARIO.Combivis.Base.ParameterList.Editor.ValueEdit;
using ALDARIO.Combivis.Base.ParameterList.Editor.ValueEdit.ToolWindow;
using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
using ALDARIO.Combivis.Base.ParameterList.ImExport;
using ALDARIO.Combivis.Base.ParameterList.ListParameter;
using ALDARIO.Combivis.Base.ParameterList.Manager;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Controls.Others;
using ALDARIO.Combivis.Documentation.DocumentationInterop;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.ParameterList.Editor.Filters;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Combivis.Utilities.TreeTableAdapter;
using ALDARIO.CPP.Utilities;
using ALDARIO.ParameterModel;
using ALDARIO.Utilities;
using ALDARIO.Utilities.CollectionExtensions;
using ALDARIO.Utilities.FileUtilities;
using ALDARIO.XMLDataModel;
using ALDARIOBrightIdeasLibrary;
// (a class of the family, not a namespace; nothing of it is used) using ALDARIOCommScheduler.OfflineSchedule;
using ALDARIOPropertyEditor.Editor.EditorUtilities;
using ALDARIOPropertyEditor.Editor.MemoryWindows.Controls;
using ALDARIOPropertyEditor.Editor.ParameterHelpPopup.Controls;
using ALDARIOPropertyEditor.Editor.ParameterHelpPopup.Views;
using ALDARIOPropertyEditor.Editor.PropertyManager;
using ALDARIOPropertyEditor.Editor.PropertyManager.Parameters;
using ALDARIOPropertyEditor.Editor.Search;
using ALDARIOPropertyEditor.Editor.ToolWindow;
using ALDARIOPropertyEditor.Editor.ToolWindow.CVMMetaTool;
using ALDARIOPropertyEditor.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using ALDARIO.Combivis.Utilities.TreeTableAdapter.Model;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using BrightIdeasSoftware;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Combivis.Options.OptionControls.ParameterList;
using ALDARIO.Combivis.Documentation.DocumentationInterop.Result;
// (host namespace not in the stand-in; nothing of it is used) using PELTELOR.ElreVia.PLCInterface;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.OnlineHelp;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Messages;
using System.Linq.Expressions;
using ALDARIO.ParameterModel.Extensions;
using ALDARIOOnlineUpdate.BackgroundUpdater;
using System.Collections.Concurrent;

namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
  public partial class ALDARIOParameterListEditor : UserControl, IEditor, IKEBCommClient, IKEBPrintableEditor, IHasAssociatedOnlineHelpTopic
  {
    #region Methods

    /// <summary>
    /// Sets the check mark of each column-visibility menu item from the tree table model, one item
    /// per ParameterListColumnIndex value listed here. It only reads the model, so it has to be
    /// called again whenever column visibility changes for the menu to stay in step.
    /// </summary>
    private void updateVisibilityMenuState()
    {
      toolStripMenuItemColVisIndex.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.Index);
      toolStripMenuItemColVisDeviceRef.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.DeviceReference);
      toolStripMenuItemColVisDeviceName.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.DeviceName);
      toolStripMenuItemColVisAddress.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.Address);
      toolStripMenuItemColVisSubIndex.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.SubIndex);
      toolStripMenuItemColVisSet.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.Set);
      toolStripMenuItemColVisRW.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.RW);
      toolStripMenuItemColVisIDText.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.IDText);
      toolStripMenuItemColVisName.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ParameterName);
      toolStripMenuItemColVisUserDefName.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.UserDefParameterName);
      toolStripMenuItemColVisOfflineValue.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.OfflineValue);
      toolStripMenuItemColVisOnlineValue.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.OnlineValue);
      toolStripMenuItemColVisComment.Checked = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.Comment);
    }

    /// <summary>
    /// Exports the list to an xml file with the .cvxpl extension. </summary>
    private void toolStripMenuItemExport_XML_Click(object sender, EventArgs e)
    {
      // An empty list exports nothing and shows no message. The CVXPL file object is given the
      // same dialog-state key that the WR5 and DW5 exports use.
      IParameterList viewModel = getViewModel(false);
      if (viewModel.Entries.Count <= 0)
      {
        return;
      }
      var cvxpl = new ImExport.CVXPL.CVXPLFile(viewModel);
      cvxpl.ExportXML(_exportFileStateGuid);
    }

    private void toolStripMenuItemExport_WR5_Click(object sender, EventArgs e)
    {
      // Any exception from the mapping, the dialogs or the writing is caught below and shown as a
      // fatal-error message box, so it does not escape the click handler.
      try
      {
        IParameterList viewModel = getViewModel(false);
        // A null view model or an empty list ends the export silently, before any dialog opens.
        if (viewModel == null)
        {
          return;
        }
        if (viewModel.Entries.Count <= 0)
        {
          return;
        }

        #region GetFallbackDeviceAddresses

        // Maps each device reference used by the list's parameters to its node address, storing a
        // negative result as 0 so every reference gets a non-negative fallback. Example:
        // references 3 and 7 with looked-up addresses 12 and -1 give {3: 12, 7: 0}. Dictionary.Add
        // throws on a repeated key, which would end up in the catch below.
        var fallbackAddresses = new Dictionary<int, int>();
        List<ushort> deviceReferencesOfParameterListsAllParameters =
            getDeviceReferencesOfParameterListsAllParameters().ToList();
        foreach (var deviceReference in deviceReferencesOfParameterListsAllParameters)
        {
          int deviceAddress = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetNodeAdressForDeviceReference(deviceReference, _projectHandle);
          if (deviceAddress < 0)
          {
            deviceAddress = 0;
          }
          fallbackAddresses.Add(deviceReference, deviceAddress);
        }

        #endregion GetFallbackDeviceAddresses


        #region Show import export mapping

        // The mapper dialog is seeded with the fallback addresses. Anything other than OK ends the
        // export. Otherwise the user's mapping, keyed by device reference, is handed to the WR5
        // writer.
        var importExportMapper = new ImExportMapper();
        if (importExportMapper.ShowWR5ExportDialog(fallbackAddresses) !=
            DialogResult.OK)
        {
          return;
        }
        Dictionary<int, ImExportMappingInformation> userDefinedImExportMapping =
            importExportMapper.GetUserDefinedImExportMapping();

        #endregion Show import export mapping


        // The default file name is the editor object's name with invalid file-name characters
        // replaced by '_', and the dialog starts in the user's documents folder. RestoreState is
        // applied after these defaults. SaveState runs only after OK, so cancelling leaves the
        // stored dialog state unchanged.
        var dlg = new SaveFileDialog();
        dlg.FileName = FilePathHelper.GenerateValidFileName(_metaObject.Name, "_");
        dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        dlg.Filter = Resources.rsCV5Worklist + " (*.wr5)|*.wr5";
        dlg.DefaultExt = "wr5";
        dlg.Title = Resources.rsParameterListXMLSaveFileTitle;

        ALDARIOUtilities.FileDialogStates.RestoreState(dlg, _exportFileStateGuid);
        if (dlg.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
        {
          return;
        }
        ALDARIOUtilities.FileDialogStates.SaveState(dlg, _exportFileStateGuid);

        // Builds the WR5 content from the whole view model plus the user mapping and writes it to
        // the chosen path. The completion message appears only if writing did not throw.
        ImExport.LegacyFormats.WR5.WR5File.FromParameterlistObject(viewModel, userDefinedImExportMapping).WriteToFile(dlg.FileName);
        ALDARIOUtilities.MessageHandler.MessageBox(Resources.rsExportCompleted, Severity.Information);
      }
      catch (Exception ex)
      {
        ALDARIOUtilities.MessageHandler.MessageBox(ex.Message, Severity.FatalError);
      }
    }

    private void toolStripMenuItemExport_DW5_Click(object sender, EventArgs e)
    {
      try
      {
        #region Select device

        // Builds the same fallback-address map as the WR5 export, before the view model is even
        // fetched.
        var fallbackAddresses = new Dictionary<int, int>();
        List<ushort> deviceReferencesOfParameterLists =
            getDeviceReferencesOfParameterListsAllParameters().ToList();
        foreach (var deviceReference in deviceReferencesOfParameterLists)
        {
          int deviceAddress = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetNodeAdressForDeviceReference(deviceReference, _projectHandle);
          if (deviceAddress < 0)
          {
            deviceAddress = 0;
          }
          fallbackAddresses.Add(deviceReference, deviceAddress);
        }


        var importExportMapper = new ImExportMapper();
        // Anything other than OK from the mapper ends the export before a device is chosen.
        if (importExportMapper.ShowDW5ExportDialogIfNecessary(fallbackAddresses) !=
            DialogResult.OK)
        {
          return;
        }
        Dictionary<int, ImExportMappingInformation> userDefinedImExportMapping =
            importExportMapper.GetUserDefinedImExportMapping();
        IParameterList viewModel = getViewModel(false);

        // A DW5 file targets a single device. The first mapping entry marked IsHandled, in
        // dictionary enumeration order, is chosen. Example: {2: not handled, 5: handled, 9:
        // handled} selects 5. If none is handled, the value stays -1 and the export ends silently.
        int deviceReferenceToExport = -1;
        foreach (KeyValuePair<int, ImExportMappingInformation> keyValuePair in userDefinedImExportMapping)
        {
          if (!keyValuePair.Value.IsHandled)
          {
            continue;
          }
          deviceReferenceToExport = keyValuePair.Key;
          break;
        }
        if (deviceReferenceToExport < 0)
        {
          return;
        }

        // The key is narrowed back to ushort for the lookup. A negative configuration ID stops the
        // export with an error message.
        int deviceId = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference((ushort)deviceReferenceToExport,
            _projectHandle);
        if (deviceId < 0)
        {
          //devices without cfg id can not be transfered to device
          SystemInstances.Engine.MessageService.Error(Resources.rsDeviceCfgIDNotConfigured);
          return;
        }
        // Local function passed to the prompt as its details callback. It expects the event args
        // to carry the CANopen entry list, and shows each parameter's full name on its own line in
        // a message owned by the prompt's window. Other argument types are ignored.
        void showParametersDelegate(object msgBox, EventArgs valueEventArgsParameterList)
        {
          var valueEventArgs = valueEventArgsParameterList as ValueEventArgs<List<IDefaultParameterListEntry>>;
          if (valueEventArgs == null)
          {
            return;
          }

          string message = string.Empty;
          foreach (IKEBDeviceParameter parameter in valueEventArgs.Value)
          {
            message += string.Format("{0}\r\n",
                parameter.XML_Parameter.FullName);
          }
          ALDARIODialogs.ShowMessage(msgBox as IWin32Window, message);
        }

        #endregion Select device

        // Collects the entries of the chosen device that use CANopen mode; their count drives the
        // warning or the prompt below.
        List<IDefaultParameterListEntry> canOpenEntries =
            viewModel.Entries.OfType<IDefaultParameterListEntry>().Where(
                p => p.DeviceReference == deviceReferenceToExport && p.UseCANopenMode).ToList();
        if (canOpenEntries.Count > 0)
        {
          // When the CANopen DW5 export option is set, only a warning with the count is logged and
          // the export goes on without asking. Otherwise the user is prompted, with Yes as the
          // default. Any answer but Yes cancels, and Yes logs how many CANopen parameters were
          // skipped.
          if (OptionAccess.BaseOptions.CANopenDW5Export)
          {
            ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Resources.rsDW5ExportFileContains_x_CANopenParameters,
                    canOpenEntries.Count), Severity.Warning, _projectHandle, _objectGuid);
          }
          else
          {
            // The message service is cast to IMessageService5 to reach PromptWithDetails. A
            // service that does not implement it raises InvalidCastException, which lands in the
            // outer catch.
            var bNo =
                ((IMessageService5)SystemInstances.Engine.MessageService).PromptWithDetails(string.Format(
                    Resources.rsDW5Export_x_CANopenParametersWillBeSkippedPrompt, canOpenEntries.Count),
                    PromptChoice.YesNo,
                    PromptResult.Yes, showParametersDelegate, new ValueEventArgs<List<IDefaultParameterListEntry>>(canOpenEntries));
            if (bNo != PromptResult.Yes)
            {
              return;
            }
            ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Resources.rsDW5Export_x_CANopenParametersSkipped,
                    canOpenEntries.Count), Severity.Warning, _projectHandle, _objectGuid);
          }
        }

        // Uses the same save-dialog sequence as the WR5 export, with the .dw5 filter and the
        // shared state key.
        var dlg = new SaveFileDialog();
        dlg.FileName = FilePathHelper.GenerateValidFileName(_metaObject.Name, "_");
        dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        dlg.Filter = Resources.rsCV5Downloadlist + "|*.dw5";
        dlg.DefaultExt = "dw5";
        dlg.Title = Resources.rsParameterListXMLSaveFileTitle;
        ALDARIOUtilities.FileDialogStates.RestoreState(dlg, _exportFileStateGuid);
        if (dlg.ShowDialog(SystemInstances.FrameForm) != DialogResult.OK)
        {
          return;
        }
        ALDARIOUtilities.FileDialogStates.SaveState(dlg, _exportFileStateGuid);

        // The writer gets the whole view model but only the selected device reference.
        ImExport.LegacyFormats.DW5.DW5File.FromParameterlistObject(viewModel,
            (ushort)deviceReferenceToExport).WriteToFile(dlg.FileName);
        ALDARIOUtilities.MessageHandler.MessageBox(Resources.rsExportCompleted, Severity.Information);
      }
      catch (Exception ex)
      {
        ALDARIOUtilities.MessageHandler.MessageBox(ex.Message, Severity.FatalError);
      }
    }

    /// <summary>
    /// Copies the entries on the calling thread, then computes recommendations in a background
    /// task. Controls are touched only inside GUIThread callbacks.
    /// </summary>
    private void updateConversionHints()
    {
      //Create a copy of the entries for using it async
      List<IParameterListEntry> tmpEntries = getViewModel(false).Entries.ToList();

      //Runs the calculations async to avoid blocking the UI
      this.AsyncExecute(() =>
      {
        // The total counts only entries of type ListParameter and supplies the y in "x of y
        // entries". Example: 4 recommendations among 10 list parameters give a tooltip built from
        // 4 and 10.
        int entriesCount = getViewModel(false).Entries.Count(p => p.Type == SpecialListParameterType.ListParameter);
        List<ParameterListEntryConversionRecommendation> conversions = ParameterListConversionHelper.GetRecommendedConversions(tmpEntries).ToList();
        // With no recommendations the hint panel is hidden, so a hint left from an earlier run
        // disappears.
        if (conversions.Count > 0)
        {
          this.GUIThread(() =>
          {
            string toolTipText = String.Format(ParameterListConversionResources.rsConversionRecommendation_x_Of_y_Entries,
            conversions.Count,
            entriesCount);
            infoFieldConversionHint.ToolTipText = toolTipText;
            flowLayoutPanelConversionHint.Visible = true;
          });
        }
        else
        {
          this.GUIThread(() => flowLayoutPanelConversionHint.Visible = false);
        }
      });
    }

    /// <summary>
    /// The hint link and the Convert List menu item both open the same conversion workflow.
    /// </summary>
    private void linkLabelConversionHint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      startConversionDialog();
    }

    private void toolStripMenuItemConvertList_Click(object sender, EventArgs e)
    {
      startConversionDialog();
    }

    /// <summary>
    /// Any exception is reported as a fatal conversion error. Cancelling the settings dialog or the
    /// name prompt ends the workflow with nothing changed.
    /// </summary>
    private void startConversionDialog()
    {
      try
      {
        var conversionDialog = new ParameterListConversionDialog();
        conversionDialog.ParameterList = getViewModel(false);
        if (conversionDialog.ShowDialog(this) != DialogResult.OK)
        {
          return;
        }

        //Clear messages
        SystemInstances.MessageStorage.ClearMessages(ParameterListConversionMessageCategory.SINGLETON);

        //Create converter
        ParameterListConversionSettings settings = conversionDialog.GetConversionSettings();
        // The handler is attached before GetNewParameterlistEntries runs, so each log entry
        // reaches the message storage as it is produced. The category was cleared just before, so
        // it holds only this run's messages.
        ParameterListConverterBase converter = ParameterListConversionHelper.CreateParameterListConverter(settings);
        converter.LogEntryAdded += converter_LogEntryAdded;


        //Get new parameter list name
        string guiListName = getViewModel(false).Name;
        // For a new list, GetUniqueName proposes a name that is unique under the parent object,
        // and the user may edit it in the input box. Overwriting keeps the current list name.
        if (settings.OverwriteExistingList == false)
        {
          IMetaObject metaObject = GetObjectToRead();
          Guid guid;
          guiListName = SystemInstances.ObjectMgr.GetUniqueName(metaObject.ProjectHandle, metaObject.ParentObjectGuid, ALDARIOCommonConstants.GUID_NAMESPACE, guiListName, out guid);
          if (TextInputBox.GetString(this, toolStripMenuItemConvertList.Text, Resources.rsCreateParameterListEnterNameDescription, ref guiListName) != DialogResult.OK)
          {
            return;
          }
        }

        //Run conversion and collect interpretation for usr
        List<IParameterListEntry> newEntries = converter.GetNewParameterlistEntries().ToList();
        // The first Error entry in the log aborts before anything is applied and its text is
        // shown. Warnings alone do not stop the conversion.
        if (converter.Log.Exists(log => log.Severity == Severity.Error))
        {
          //Show fatal error and abort
          ParameterListEntryConversionResultMessage fatalError = converter.Log.Find(log => log.Severity == Severity.Error);
          SystemInstances.Engine.MessageService.Error(string.Format(ParameterListConversionResources.rsConversionResultFatalError, fatalError.ToString()));
          return;
        }


        //Apply converted list to GUI
        applyConvertedList(newEntries, settings.OverwriteExistingList, guiListName);

        //Build informatial text and show it to the user
        string textOutput = String.Format(ParameterListConversionResources.rsConversionCompleted_x_Warnings_y_Errors,
          converter.Log.Count(log => log.Severity == Severity.Warning),
          converter.Log.Count(log => log.Severity == Severity.Error));

        if (converter.Log.Exists(log => log.Severity == Severity.Error))
        {
          SystemInstances.Engine.MessageService.Warning(textOutput);
        }
        else
        {
          SystemInstances.Engine.MessageService.Information(textOutput);
        }
      }
      catch (Exception ex)
      {
        SystemInstances.Engine.MessageService.Error(string.Format(ParameterListConversionResources.rsConversionResultFatalError, ex.Message));
      }
    }

    /// <summary>
    /// Each converter log entry becomes a message in the conversion category with the editor's
    /// project handle, an empty object guid, and the entry's severity and text.
    /// </summary>
    private void converter_LogEntryAdded(object sender, ValueEventArgs<ParameterListEntryConversionResultMessage> e)
    {
      //write messages to the message dialog
      SystemInstances.MessageStorage.AddMessage(ParameterListConversionMessageCategory.SINGLETON,
          ALDARIOUtilities.CreateALDARIOMessage(_projectHandle, Guid.Empty, 0, e.Value.Severity, e.Value.ToString()));
    }

    /// <summary>
    /// Either replaces this editor's entries in place with an undo step, or adds a separate list to
    /// the project and leaves this one unchanged.
    /// </summary>
    private void applyConvertedList(List<IParameterListEntry> newList, bool overwriteExistingList, string newListName)
    {
      if (overwriteExistingList)
      {
        //Add changed entries. Tell that the Project is dirty in GUI

        IParameterList viewModel = getViewModel(true);
        //Backup entries for undo
        var oldEntries = new List<IParameterListEntry>(viewModel.Entries);

        //Remove current entries
        viewModel.Entries.Clear();
        // oldEntries was copied before Clear, so the removal notification and the undo action
        // still hold the removed entries.
        OnParametersRemoved(Enumerable.Range(0, viewModel.Entries.Count).ToList(), oldEntries, false);

        //Add new ones
        viewModel.Entries.AddRange(newList);
        // The insert notification covers indexes 0 to Count-1 of the entries just added from
        // newList.
        OnParametersInserted(Enumerable.Range(0, viewModel.Entries.Count).ToList(), viewModel.Entries, false);

        //Add undo
        IEditorUndoRedoAction<ALDARIOParameterListEditor> undoAction = new ConvertListUndoAction(oldEntries, newList);

        // The undo action keeps both the old entries and the new list. Clearing the redo stack
        // follows the usual rule that a new edit discards redo history.
        _undoStack.Push(undoAction);
        _redoStack.Clear();

        //Refresh tree tables
        refillParameterListModel(true);

        //Update conversion/mapping hints
        updateConversionHints();
        // Both hints are recomputed because the entries changed. updateConversionHints finishes in
        // the background, so its panel may update after this method returns.
        updateListDeviceAssignmentRecommendation();
      }
      else
      {
        //Create a new list and add it to the project, Wait for IO to prevent AV
        IMetaObject metaObject = GetObjectToRead();
        // The new list takes this list's valid destination configuration IDs and its comment,
        // together with the converted entries and the chosen name.
        IParameterList viewModel = getViewModel(false);
        ParameterListUtilities.AddNewParameterListToProject(metaObject.ProjectHandle, metaObject.ParentObjectGuid,
            newListName, newList, viewModel.ValidDestinationConfigIDs, viewModel.Comment, blocking: true);
      }
    }

    /// <summary>
    /// Returns the online help URL for the parameter list topic in the current online help
    /// language.
    /// </summary>
    public string GetOnlineHelpUrl()
    {
      return OnlineHelpConfig.Singleton.Sections.GetOnlineHelpURL("Parameterlist_Main", ALDARIOUtilities.GetCurrentOnlineHelpLanguageId());
    }

    /// <summary>
    /// Shows the find in documentation menu item only if a single parameter of a configured device is selected
    /// </summary>
    private void checkEnableDocumentationMenuItem()
    {
      bool enable = true;
      IEnumerable<IDefaultParameterListEntry> selectedItems = getSelectedEntries().OfType<IDefaultParameterListEntry>();

      //settings are aviable and only one parameter is selected
      if (selectedItems.Count() == 1)
      {
        // Entries of other types are filtered out first, so one default entry plus one selected
        // entry of another type still counts as one. A single entry shows the item only if its
        // device's ConfigID is non-negative. Zero or several entries hide both the separator and
        // the item.
        enable = selectedItems.First().ListParameter.XML_Parameter.Device.ConfigID >= 0;
      }
      else
      {
        enable = false;
      }

      toolStripSeparatorFindInDocumentation.Visible = enable;
      findInDocumentationToolStripMenuItem.Visible = enable;
    }

    /// <summary>
    /// Disposes the designer components, then the base control. Only InvalidOperationException is
    /// caught; any other exception from disposal still propagates.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      try
      {
        if (disposing && (components != null))
        {
          components.Dispose();
        }
        base.Dispose(disposing);
      }
      catch (InvalidOperationException) // Invalid operation. The control could not be disposed.
      {
        // workaround for strange internal windows forms error when disposing controls while disposing the parent.
      }
    }
    #endregion
  }
}
