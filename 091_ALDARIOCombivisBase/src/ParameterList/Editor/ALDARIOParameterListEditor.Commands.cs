/*
 * Handles the parameter list editor's state, its standard edit commands, its up- and download runs
 * and the values entered in the property editor. Setting ParameterListState to Download or Upload
 * tells the communication scheduler singleton that a transfer has started, and any other value
 * tells it that the transfer has ended. Download and upload each ask for confirmation, check the
 * configuration ids and switch the state. They then stop continuous reading in
 * initGuiForUpDownload and give a copy of the entries to a lazily created UpDownloadHelper. The
 * helper's progress events are handled on the GUI thread, and when the run finishes or is canceled
 * the state returns to Standard.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base.ParameterList.Clipboard;
using ALDARIO.Combivis.Base.ParameterList.Commands;
using ALDARIO.Combivis.Base.ParameterList.Communication;
using ALDARIO.Combivis.Base.ParameterList.Conversion;
using ALDARIO.Combivis.Base.ParameterList.CrossReference;
using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
using ALDARIO.Combivis.Base.ParameterList.ParameterModel;
using ALDARIO.Combivis.Base.ParameterList.UpDownload;
using ALDARIO.Combivis.Base.PropertyEditor;
using ALDARIO.Combivis.ParameterModel;
using ALDARIO.Combivis.ParameterModel.ISO;
using ALDARIO.Combivis.ParameterModel.Model;
using ALDARIO.Combivis.ParameterModel.ObjectSearch;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
// (host namespace not in the stand-in; it would hide System.Environment) using PELTELOR.ElreVia.Core.Environment;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
// (host namespace not in the stand-in; nothing of it is used) using PELTELOR.ElreVia.DocumentDatabase;
using ALDARIO.Combivis.DocumentationModel.Interfaces;
using ALDARIO.Combivis.ParameterModel.ObjectInstantiation;
using ALDARIO.Combivis.ParameterModel.ParameterList;
using ALDARIO.Combivis.ParameterModel.ParameterList.Base;
using ALDARIO.Combivis.ParameterModel.PlantModel;
using ALDARIO.Combivis.Device.Interfaces;
using ALDARIO.Combivis.Base.ParameterList.Commands.FindInDocumentation;
using ALDARIO.Combivis.Base.Commands;
using ALDARIO.Combivis.ParameterList.Interfaces;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Combivis.Interfaces;
using ALDARIO.Combivis.ParameterModel.ParameterList.PackML;
using ALDARIO.Combivis.ParameterModel.ParameterList.PLCopenParId;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Options.Options;
using ALDARIO.Combivis.Base.ParameterList.ScopeConfigExport;
using ALDARIO.ParameterModel;
using ALDARIO.Utilities;
#endregion
namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
    /// <summary>
	/// Class for projecting the data for the ParameterList.
	/// </summary>
	public partial class ALDARIOParameterListEditor : UserControl, IEditor, IKEBCommClient, IKEBPrintableEditor, IHasAssociatedOnlineHelpTopic
    { 
        #region variables
        /// <summary>
        /// The scheduler is only told about real changes, but the enabled flags at the end are set
        /// on every assignment. Any state other than Download or Upload counts as the end of a
        /// transfer.
        /// </summary>
        internal ParameterListState ParameterListState
        {
            get { return _parameterListState; }
            set 
            {
                // Assigning the state it already has sends no second start or end notice to the
                // scheduler.
                if (value != _parameterListState)
                {
                    //start/end of up- or download
                    if (value == ParameterListState.Download || value == ParameterListState.Upload)
                    {
                        ((IKEBCommScheduler2)ALDARIOCommScheduler.SINGLETON).InformScopeOrUpDownloadStart();
                    }
                    else
                    {
                        ((IKEBCommScheduler2)ALDARIOCommScheduler.SINGLETON).InformScopeOrUpDownloadEnd();
                    }
                    _parameterListState = value;
                }
                //groupBoxWorkListParameters better than groupBoxParameters (user can scroll with plus and send the parameter to plc; no update of list)
                groupBoxWorkListParameters.Enabled = _parameterListState == ParameterListState.Standard;
                // The context menu is disabled together with the work list, so no edit command can
                // be started from it while a transfer runs.
                contextMenuStripTreeView.Enabled = _parameterListState == ParameterListState.Standard;
            }
        }

        #endregion

        #region event handling
        /// <summary>
        /// When the XML parameter view model is replaced, each top-level node with a default entry
        /// drops its cached parameter information, and then every node is redrawn. Nodes of other
        /// types, and entries that are not default entries, are skipped.
        /// </summary>
        private void ParameterModelInitializer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "XML_ParameterViewModel")
            {
                foreach (TreeTableViewNode node in treeTableViewParameters.Nodes)
                {
                    var aldarioNode = treeTableViewParameters.GetModelNode(node) as ALDARIOParameterListNode;
                    if (aldarioNode != null)
                    {
                        var entry = aldarioNode.ParameterListEntry as IDefaultParameterListEntry;
                        if (entry != null)
                        {
                            entry.ResetParameterInformation();
                        }
                    }
                }
                invalidateAllNodes();
            }
        }

        /// <summary>
        /// Hex display changes only how values are rendered, so redrawing all nodes is enough.
        /// </summary>
        private void Option_DisplayInHexChanged(object sender, EventArgs e)
        {
            invalidateAllNodes();
        }

        /// <summary>
        /// The language index affects the displayed texts only, so the nodes are just redrawn.
        /// </summary>
        private void Option_LanguageIndexChanged(object sender, EventArgs e)
        {
            invalidateAllNodes();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Maps each standard command GUID to its handler. A new dictionary is built on every call,
        /// so calling it again does not make Dictionary.Add throw on duplicate keys.
        /// Find-in-documentation goes through the menu item's click, so it shares that item's
        /// handler.
        /// </summary>
        private void fillStandardCommandDictionary()
        {
            _standardCommandMethods = new Dictionary<Guid, Delegate>();
            _standardCommandMethods.Add(ALDARIOCommonConstants.GUID_EDITDELETECOMMAND, new MethodInvoker(deleteSelection));
            _standardCommandMethods.Add(ALDARIOCommonConstants.GUID_EDITCUTCOMMAND, new MethodInvoker(cutSelection));
            _standardCommandMethods.Add(ALDARIOCommonConstants.GUID_EDITCOPYCOMMAND, new MethodInvoker(copySelection));
            _standardCommandMethods.Add(ALDARIOCommonConstants.GUID_EDITPASTECOMMAND, new MethodInvoker(pasteParameters));
            _standardCommandMethods.Add(ALDARIOCommonConstants.GUID_EDITSELECTALLCOMMAND, new MethodInvoker(selectAll));

            _standardCommandMethods.Add(FindParameterInDocumentationCommand.GUID, new Action(() =>
            {
                findInDocumentationToolStripMenuItem.PerformClick();
            }));
        }

        /// <summary>
        /// Removes the selected entries from the modifiable view model and from the adapter model,
        /// reports them through OnParametersRemoved, then redraws the list and restores focus. Any
        /// exception is shown through the message service and is not rethrown.
        /// </summary>
        private void deleteSelection()
        {
            try
            {
                if (treeTableViewParameters.SelectedNodes.Count == 0)
                    return;

                //save the selection for later
                int cindex = -1;
                // Keeps the column that will get focus afterwards. An index out of range falls
                // back to the first column: with 5 columns, -1 or 7 become 0.
                cindex = _currentColumnIndex;
                if (cindex < 0 || cindex >= treeTableViewParameters.Columns.Count)
                    cindex = 0;

                try
                {
                    treeTableViewParameters.Cursor = Cursors.WaitCursor;
                    // These calls are undone in the finally block, so the view is not left frozen
                    // or without layout if a removal throws.
                    treeTableViewParameters.BeginUpdate();
                    treeTableViewParameters.SuspendLayout();
                    var viewModel = getViewModel(toModify: true);
                    var removeSpeedUpApproach = RemoveParametersSpeedUpApproach.RemoveSelected;
                    try
                    {
                        // If every node is selected, the whole list is cleared in one step instead
                        // of node by node. For example, 10 of 10 selected gives RemoveAll. If this
                        // check fails, the catch keeps RemoveSelected.
                        if (treeTableViewParameters.SelectedNodes.Count == treeTableViewParameters.Nodes.Count)
                        {
                            removeSpeedUpApproach = RemoveParametersSpeedUpApproach.RemoveAll;
                        }
                        else
                        {
                            removeSpeedUpApproach = RemoveParametersSpeedUpApproach.RemoveSelected;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    List<int> removedModelNodesIndices = new List<int>();
                    List<IParameterListEntry> entries = new List<IParameterListEntry>();
                    switch (removeSpeedUpApproach)
                    {
                        case RemoveParametersSpeedUpApproach.RemoveAll:
                            // The entries are copied before Clear so that they, and their Index
                            // values, can still be passed to OnParametersRemoved.
                            entries = new List<IParameterListEntry>(viewModel.Entries);
                            removedModelNodesIndices = entries.Select((entry) => entry.Index).ToList();
                            viewModel.Entries.Clear();
                            _treeTableAdapterModel.ClearRootNodes();
                            break;
                        case RemoveParametersSpeedUpApproach.RemoveSelected:
                        default:
                            // ToList takes a snapshot of the selected model nodes, because
                            // removing root nodes changes SelectedNodes while the loop runs.
                            foreach (var node in treeTableViewParameters.SelectedNodes.Select(n =>
                                treeTableViewParameters.GetModelNode(n)).OfType <ALDARIOParameterListNode>().ToList())
                            {
                                viewModel.SuspendEntriesUpdates();

                                viewModel.Entries.Remove(node.ParameterListEntry);
                                viewModel.ResumeEntriesUpdates();
                                // The index is read while the node is still in the sentinel, so
                                // the Removed event and the removal report get the position it
                                // had.
                                var index = _treeTableAdapterModel.Sentinel.GetIndex(node);
                                removedModelNodesIndices.Add(index);
                                entries.Add(node.ParameterListEntry);
                                _treeTableAdapterModel.RemoveRootNode(node);
                                _treeTableAdapterModel.RaiseRemoved(new TreeTableModelEventArgs(_treeTableAdapterModel.Sentinel, index, node));
                            }
                            break;
                    }
                    // No removal report is raised when nothing was removed.
                    if (removedModelNodesIndices.Count > 0)
                    {
                        OnParametersRemoved(removedModelNodesIndices, entries);
                    }
                    //Refresh nodes whose sourceCfgIds have changed
                    if (treeTableViewParameters.Nodes.Count > 0)
                    {
                        // Walks from the first node along NextVisibleNode and stops at the end of
                        // the list or at the first node that is not visible.
                        var node = treeTableViewParameters.Nodes[0];
                        while (node != null && node.Visible)
                        {
                            var aldarioNode = treeTableViewParameters.GetModelNode(node) as ALDARIOParameterListNode;
                            refreshNodeDisplay(aldarioNode, false);
                            node = node.NextVisibleNode;
                        }
                    }
                    //select last node if none was selected before.
                    if (treeTableViewParameters.SelectedNodes.Count == 0 && treeTableViewParameters.Nodes.Count > 0)
                    {
                        // The last remaining root node is selected so the finally block has a node
                        // to focus and scroll to.
                        treeTableViewParameters.Nodes[treeTableViewParameters.Nodes.Count - 1].Selected = true;
                    }
                }
                finally
                {
                    // Focuses the first selected node in the saved column and scrolls it into
                    // view.
                    if (treeTableViewParameters.SelectedNodes.Count > 0)
                    {
                        treeTableViewParameters.SelectedNodes[0].Focus(cindex);
                        treeTableViewParameters.SelectedNodes[0].EnsureVisible(cindex);
                    }
                    treeTableViewParameters.EndUpdate();
                    treeTableViewParameters.ResumeLayout();
                    treeTableViewParameters.Invalidate();
                    treeTableViewParameters.Cursor = Cursors.Default;
                    // Once the entries have changed, the source configuration ids, conversion
                    // hints, device assignment recommendation and continuous reading ring list are
                    // rebuilt from the remaining list. This runs even when the removal failed part
                    // way.
                    updateSourceCfgidsDisplay();
                    updateConversionHints();
                    updateListDeviceAssignmentRecommendation();

                    rebuildContinousReadingRingList();
                }
            }
            catch (Exception error)
            {
                SystemInstances.Engine.MessageService.Error(error.Message);
            }
        }

        /// <summary>
        /// _executingStdCommand stays true while the nodes are selected, and the finally block
        /// resets it. The ring list is rebuilt because the selection has changed.
        /// </summary>
        private void selectAll()
        {
            try
            {
                _executingStdCommand = true;
                treeTableViewParameters.BeginUpdate();
                foreach (TreeTableViewNode node in treeTableViewParameters.Nodes)
                {
                    node.Selected = true;
                }
            }
            finally
            {
                treeTableViewParameters.EndUpdate();
                toolStripCheckEnabled();
                _executingStdCommand = false;
                rebuildContinousReadingRingList();
            }
        }

        /// <summary>
        /// Puts the text form of the list on the system clipboard and the selected entries on the
        /// shared parameter clipboard, tagged with this editor's ObjectGuid. Nothing is copied
        /// without a selection, but the toolbar state is checked in every case.
        /// </summary>
        private void copySelection()
        {
            if (treeTableViewParameters.SelectedNodes.Count > 0)
            {
                var entries = getSelectedEntries();
                if (entries.Any())
                {
                    System.Windows.Forms.Clipboard.SetText(getParameterListAsText());
                    ParameterClipBoard.SINGLETON.SetParameterListEntries(entries, ObjectGuid, true);
                }
            }
            toolStripCheckEnabled();
        }

        /// <summary>
        /// The copy must run first, because deleteSelection removes the selected entries from the
        /// view model.
        /// </summary>
        private void cutSelection()
        {
            copySelection();
            deleteSelection();
        }

        /// <summary>
        /// Only pastes when the shared parameter clipboard holds parameters. An insertion error is
        /// shown as a message and is not rethrown.
        /// </summary>
        private void pasteParameters()
        {
            try
            {
                if (ParameterClipBoard.SINGLETON.HasParameters())
                {
                    var entries = ParameterClipBoard.SINGLETON.GetParameterListEntries();
                    insertParameterList(entries.ToList(), false);
                }
            }
            catch (Exception error)
            {
                SystemInstances.Engine.MessageService.Error(error.Message);
            }
        }


        /// <summary>
        /// Built on first use and then reused for the life of the editor. The project handle and
        /// object guid it is bound to are the ones current at that first access. Its progress
        /// handler is subscribed only once.
        /// </summary>
        private UpDownloadHelper upDownloadHelper
        {
            get
            {
                if (_udHelper == null)
                {
                    _udHelper = (UpDownloadHelper)UpDownloadHelperFactory.CreateUpDownloadHelper();
                    _udHelper.SetObjectInfo(ProjectHandle, ObjectGuid);
                    _udHelper.StateOrProgressChanged += new EventHandler<UpDownloadStateEventArgs>(upDownloadHelper_StateOrProgressChanged);
                    _udHelper.AllowIgnore = true;
                }
                return _udHelper;
            }
        }

        /// <summary>
        /// The whole handler runs through GUIThread, so the progress bars, labels and tree are
        /// updated on the control's thread.
        /// </summary>
        private void upDownloadHelper_StateOrProgressChanged(object sender, UpDownloadStateEventArgs e)
        {
            this.GUIThread(() =>
            {
                switch (e.UpDownloadState)
                {
                    case UpDownloadState.ProgressChanged:
                    case UpDownloadState.StateChanged:
                        var entries = getViewModel(false).Entries;

                        // The progress bar's Maximum is set to the entry count in
                        // initGuiForUpDownload, so an index below the count is always a valid
                        // Value.
                        if (e.CurrentIndex < entries.Count)
                        {
                            progressBarUpDownload.Value = e.CurrentIndex;
                            var entry = entries[e.CurrentIndex];
                            labelProgress.Text = $"{ALDARIO.Combivis.Base.Properties.Resources.rsProgress} {e.PercentageCompleted:0.0} %";
                            labelUpDownloadProgressText.Text = getEntryNameForProgressDisplay(entry, e);
                            progressBarDelay.Visible = e.UpDownloadEntryState == UpDownloadEntryState.Delaying;
                            progressBarDelay.Maximum = 10000;
                            // The delay bar is scaled to 0..10000. For example, 2500 expired of a
                            // 5000 delay gives 2500*10000/5000 = 5000, which is half. A zero or
                            // negative DelayTime shows a full bar, and Math.Min caps any overrun
                            // at 10000.
                            progressBarDelay.Value = e.DelayTime > 0 ? Math.Min(10000, (e.ExpiredDelayTime * 10000)/e.DelayTime) : 10000;
                        }
                        
                        // Progress at CurrentIndex means the entry before it is done, so
                        // CurrentIndex 3 refreshes the node of entry 2. Index 0 has no previous
                        // entry.
                        if (e.UpDownloadState == UpDownloadState.ProgressChanged && e.CurrentIndex > 0)
                        {
                            var affectedNode = _treeTableAdapterModel.GetParameterListNodeById(entries[e.CurrentIndex - 1].PositionID);
                            if (affectedNode != null)
                            {
                                refreshNodeUpDownloadValue(affectedNode);
                            }
                        }
                        break;
                    case UpDownloadState.Finished:
                    case UpDownloadState.CanceledByUser:
                        // The title is read before the state is reset, because once the state is
                        // Standard it no longer shows whether a download or an upload ran.
                        string title = ParameterListState == ParameterListState.Download ? ALDARIO.Combivis.Base.Properties.Resources.rsDownload : ALDARIO.Combivis.Base.Properties.Resources.rsUpload;
                        ParameterListState = ParameterListState.Standard;
                        rebuildContinousReadingRingList();
                        panelUpDownloadProgress.Visible = false;
                        treeTableViewParameters.Focus();
                        if(e.UpDownloadState == UpDownloadState.Finished)
                        {
                            // Only a finished run is logged here, with the position id of the
                            // helper's last entry. A canceled run just resets the GUI.
                            ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Base.Properties.Resources.rsUpDownloadFinished, title), Severity.Information, _projectHandle, _objectGuid, upDownloadHelper.Entries.Last().PositionID);
                        }
                        break;
                }
            });
        }
        /// <summary>
        /// Builds the progress label. Default entries show the full XML parameter name. Delay
        /// entries with a negative offline value also show the elapsed and total delay, for example
        /// "Name (note): 1200/5000". All other entries show their parameter-name column. A comment
        /// is added in parentheses only when it is not blank.
        /// </summary>
        private string getEntryNameForProgressDisplay(IParameterListEntry entry, UpDownloadStateEventArgs e)
        {
            IDefaultParameterListEntry defaultEntry = entry as IDefaultParameterListEntry;
            var comment = string.IsNullOrWhiteSpace(entry.Comment) ? string.Empty : $"({entry.Comment})";
            if (defaultEntry != null)
            {
                return $"{defaultEntry.ListParameter.XML_Parameter.FullName} {comment}";
            }
            if (entry.Type == SpecialListParameterType.RequestDelay)
            {
                IDelayParameterListEntry delayEntry = entry as IDelayParameterListEntry;
                if (delayEntry.OfflineValue < 0)
                    return $"{delayEntry.GetColumnContent(ParameterListColumnIndex.ParameterName)} {comment}: {e.ExpiredDelayTime}/{e.DelayTime}";
            }
        
            return $"{entry.GetColumnContent(ParameterListColumnIndex.ParameterName)} {comment}";
        }

        /// <summary>
        /// Refuses to start when the list holds no ListParameter entry: it logs an error and sets
        /// the state back to Standard, which both callers check. Otherwise it shows the progress
        /// panel and stops continuous reading before the transfer begins.
        /// </summary>
        private void initGuiForUpDownload()
        {
            var viewModel = getViewModel(toModify: false);
            if (!viewModel.Entries.Where(p => p.Type == SpecialListParameterType.ListParameter).Any())
            {
                ALDARIOUtilities.MessageHandler.DefaultMessage(Base.Properties.Resources.rsNoParametersInList, Severity.Error, ProjectHandle, ObjectGuid, 0);
                ParameterListState = ParameterListState.Standard;
                return;
            }

            progressBarUpDownload.Value = 0;
            progressBarUpDownload.Maximum = viewModel.Entries.Count;
            panelUpDownloadProgress.Visible = true;

            // This lock object also guards the pending write queue in
            // PropertyEditor_ParameterValueChanged. Each node in the ring list gets its comm
            // result set to int.MaxValue and is redrawn, and then the ring list is emptied.
            lock (SEMA_COMM_REQUEST)
            {
                treeTableViewParameters.BeginUpdate();

                foreach (ALDARIOListModelParaCommRequest request in _continousReadingRingList)
                {
                    var defaultEntry = request.ParameterListNode.ParameterListEntry as IDefaultParameterListEntry;
                    if (defaultEntry != null)
                    {
                        defaultEntry.ListParameter.SetCommResult(int.MaxValue);
                    }
                    refreshNodeValue(request.ParameterListNode, false);
                }
                treeTableViewParameters.EndUpdate();
                _continousReadingRingList.Clear();
            }
            pictureBoxReadingOnlineValuesIsActive.Enabled = false;
        }

        /// <summary>
        /// Starts online download of all the parameters currently displayed
        /// on the view.
        /// </summary>
        public void ExecuteDownloadCommand()
        {
            // _executingMenuCommand is true for the whole command and is reset in finally, also on
            // the early returns. Setting the state to Download notifies the scheduler before any
            // checks run in initGuiForUpDownload.
            try
            {
                _executingMenuCommand = true;
                if (ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogs.Show(ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogType.Button2,
                    Base.Properties.Resources.rsParameterListDownloadListConfirmationCaption,
                    string.Format(Base.Properties.Resources.rsParameterListDownloadListConfirmation, getViewModel(false).Name),
                    ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogImage.Question) == ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogResult.OK)
                {
                    if (!checkSourceAndDestinationCfgIDs())
                    {
                        SystemInstances.MessageStorage.AddMessage(ALDARIOUtilities.ALDARIOMessageCategory,
                            ALDARIOUtilities.CreateALDARIOMessage(_projectHandle, _objectGuid, 0, Severity.Error,
                               string.Format(Base.Properties.Resources.rsActionCouldNotBeStarted, Base.Properties.Resources.rsDownload)));
                        return;
                    }
                    ParameterListState = ParameterListState.Download;
                    initGuiForUpDownload();
                    // initGuiForUpDownload resets the state to Standard when the list has no list
                    // parameters, so the download is dropped here.
                    if (ParameterListState != ParameterListState.Download)
                        return;
                    // The helper gets a list of its own, so adding or removing view model entries
                    // during the run does not change which entries it works through. The start
                    // message uses the first entry's position id.
                    upDownloadHelper.Entries = new List<IParameterListEntry>(getViewModel(toModify: false).Entries);
                    ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Base.Properties.Resources.rsUpDownloadStarted, Base.Properties.Resources.rsDownload), Severity.Information, _projectHandle, _objectGuid,
                        upDownloadHelper.Entries.First().PositionID);
                    upDownloadHelper.StartDownload(OptionAccess.BaseOptions.LockChannelsDuringUpDownload);
                }
            }
            finally
            {
                _executingMenuCommand = false;
            }
        }

        /// <summary>
        /// Starts online upload of all the parameters currently displayed on the view.
        /// </summary>
        public void ExecuteUploadCommand()
        {
            try
            {
                _executingMenuCommand = true;
                // When any default entry is write-only, the confirmation text starts with an extra
                // warning and the dialog shows a warning image instead of a question.
                bool waParameterInList = getViewModel(toModify: false).Entries.OfType<IDefaultParameterListEntry>().Any(p => p.AccessMode == ParameterAccessModes.WriteOnly);

                if (ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogs.Show(ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogType.Button2,
                    Base.Properties.Resources.rsParameterListUploadListConfirmationCaption,
                    (waParameterInList ? $"{Base.Properties.Resources.rsParameterlistContainsWAParametersUploadWarning}\n\r\n\r" : "") + string.Format(Base.Properties.Resources.rsParameterListUploadListConfirmation, getViewModel(false).Name),
                    waParameterInList ? ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogImage.Warning : ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogImage.Question) == ALDARIO.Combivis.Controls.Dialogs.ALDARIODialogResult.OK)
                {
                    if (!checkSourceAndDestinationCfgIDs())
                    {
                        SystemInstances.MessageStorage.AddMessage(ALDARIOUtilities.ALDARIOMessageCategory,
                            ALDARIOUtilities.CreateALDARIOMessage(_projectHandle, _objectGuid, 0, Severity.Error,
                            string.Format(Base.Properties.Resources.rsActionCouldNotBeStarted, Base.Properties.Resources.rsUpload)));
                        return;
                    }
                    ParameterListState = ParameterListState.Upload;
                    initGuiForUpDownload();
                    if (ParameterListState != ParameterListState.Upload)
                        return;
                    // Like the download, the upload gives the helper its own copy of the entries,
                    // but here the view model is requested for modification.
                    upDownloadHelper.Entries = new List<IParameterListEntry>(getViewModel(toModify: true).Entries);
                    upDownloadHelper.StartUpload(OptionAccess.BaseOptions.LockChannelsDuringUpDownload);
                    ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Base.Properties.Resources.rsUpDownloadStarted, Base.Properties.Resources.rsUpload), Severity.Information, _projectHandle, _objectGuid,
                        upDownloadHelper.Entries.First().PositionID);
                }
            }
            finally
            {
                _executingMenuCommand = false;
            }
        }

        #region event handler

        /// <summary>
        /// Handles the ParameterValueChanged event of the PropertyEditor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyEditor_ParameterValueChanged(object sender, ALDARIOParameterValueChangedEventArgs e)
        {
            // Applies a value from the property editor to every selected node, according to the
            // current editor column. EditUpDownloadValue sets the offline value of default
            // entries. OnlineValue queues a write request for ListParameter entries under the
            // shared lock. Other columns are ignored, and an exception on one node is swallowed so
            // the remaining nodes are still processed.
            var viewModel = getViewModel(toModify: true);
            var column = _treeTableAdapterModel.GetColumnForEditorColumnIndex(_currentColumnIndex);
            foreach (ALDARIOParameterListNode node in getSelectedModelNodes())
            {
                try
                {
                    if (node != null && node.ParameterListEntry != null)
                    {
                        var defaultEntry = node.ParameterListEntry as IDefaultParameterListEntry;
                        switch (column)
                        {
                            case ParameterListColumnIndex.Index:
                            case ParameterListColumnIndex.Comment:
                            case ParameterListColumnIndex.ParameterName:
                            case ParameterListColumnIndex.SubIndex:
                            case ParameterListColumnIndex.SourceCfgId:
                            case ParameterListColumnIndex.AssemblyStatus:
                            case ParameterListColumnIndex.AccessMode:
                            case ParameterListColumnIndex.PErrorText:
                            case ParameterListColumnIndex.DisplayName:
                                break;
                            case ParameterListColumnIndex.EditUpDownloadValue:
                                if (defaultEntry != null)
                                {
                                    defaultEntry.OfflineValue = e.NewValue;
                                    refreshNodeUpDownloadValue(node);
                                }
                                break;
                            case ParameterListColumnIndex.OnlineValue:
                                if (node.ParameterListEntry.Type == SpecialListParameterType.ListParameter)
                                {
                                    lock (SEMA_COMM_REQUEST)
                                    {
                                        _pendingWriteRequests.Enqueue(new ALDARIOListModelParaCommRequest(node, e.NewValue));
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // do not do this for the value column
            if (column != ParameterListColumnIndex.Value)
            {
                // Closing the common property editor depends on the CloseDialoguesOnOK option.
                // Focus returns to the tree in every case except the Value column.
                if (OptionAccess.BaseOptions.CloseDialoguesOnOK)
                    CommonPropertyEditor.SINGLETON.Close();
                treeTableViewParameters.Focus();
                treeTableViewParameters.Select();
            }
        }

        /// <summary>
        /// Handles the StringEntered event of the PropertyEditor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyEditor_StringEntered(object sender, StringEventArgs e)
        {
            // Applies an entered string to every selected node for the current column. DisplayName
            // sets the user-defined name. Comment sets the comment and raises OnCommentChanged
            // with the old and new text. Errors on single nodes are swallowed.
            var viewModel = getViewModel(toModify: true);

            foreach (TreeTableViewNode selectedNode in treeTableViewParameters.SelectedNodes)
            {
                try
                {
                    ALDARIOParameterListNode node = treeTableViewParameters.GetModelNode(selectedNode) as ALDARIOParameterListNode;
                    if (node != null && node.ParameterListEntry != null)
                    {
                        switch (_treeTableAdapterModel.GetColumnForEditorColumnIndex(_currentColumnIndex))
                        {
                            case ParameterListColumnIndex.DisplayName:
                                node.ParameterListEntry.UserDefinedName = e.NewString;
                                refreshNodeDisplay(node, false);
                                break;
                            case ParameterListColumnIndex.Comment:
                                node.ParameterListEntry.Comment = e.NewString;
                                refreshNodeDisplay(node, false);
                                OnCommentChanged(node, e.OldString, e.NewString);
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            treeTableViewParameters.Focus();
        }

        /// <summary>
        /// Handles the NumericValueEntered event of the PropertyEditor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyEditor_NumericValueEntered(object sender, IntegerEventArgs e)
        {
            // SubIndex values are cast to byte before being applied to the selection. For delay
            // entries, the offline value is replaced on each selected node.
            ParameterListColumnIndex column = _treeTableAdapterModel.GetColumnForEditorColumnIndex(_currentColumnIndex);
            var viewModel = getViewModel(toModify: true);
            switch (column)
            {
                case ParameterListColumnIndex.SubIndex:
                    applyNewSubIndexForSelectedNodes((byte)e.Value);
                    break;
                case ParameterListColumnIndex.EditUpDownloadValue:
                    foreach (ALDARIOParameterListNode node in getSelectedModelNodes().Where(n => n.ParameterListEntry is IDelayParameterListEntry))
                    {
                        var delayEntry = node.ParameterListEntry as IDelayParameterListEntry;
                        var oldValue = delayEntry.OfflineValue;
                        delayEntry.OfflineValue = e.Value;
                        // A change of sign, for example from 500 to -1, changes how the delay
                        // entry is displayed, so the whole row is redrawn. If the sign stays the
                        // same, only the up/download value cell is refreshed.
                        if (Math.Sign(oldValue) != Math.Sign(e.Value))
                        {
                            refreshNodeDisplay(node, false);
                        }
                        else
                        {
                            refreshNodeUpDownloadValue(node);
                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// Handles the DropDownValueEntered event of the PropertyEditor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PropertyEditor_DropDownValueEntered(object sender, PropertyEditor.ObjectEventArgs e)
        {
            // Only the AccessMode column is handled. The selected value is cast to
            // ParameterAccessModes and set on every selected ListParameter entry, and each of
            // those rows is redrawn.
            ParameterListColumnIndex column = _treeTableAdapterModel.GetColumnForEditorColumnIndex(_currentColumnIndex);
            if (column == ParameterListColumnIndex.AccessMode)
            {
                var viewModel = getViewModel(toModify: true);
                foreach (ALDARIOParameterListNode node in getSelectedModelNodes().Where(n => n.ParameterListEntry.Type == SpecialListParameterType.ListParameter) )
                {
                    (node.ParameterListEntry as IDefaultParameterListEntry).AccessMode = (ParameterAccessModes)e.Value;
                    refreshNodeDisplay(node, false);
                }
            }
        }

        /// <summary>
        /// Canceling the property editor only gives the keyboard focus back to the parameter tree.
        /// </summary>
        private void PropertyEditor_CancelClicked(object sender, EventArgs e)
        {
            treeTableViewParameters.Focus();
            treeTableViewParameters.Select();
        }
        #endregion

        #endregion
    }
}
