namespace ALDARIO.Combivis.Base.ParameterList.Editor {
    using ALDARIO.Combivis.Base.Communication;
    using ALDARIO.Combivis.Base.ParameterList.Clipboard;
    using ALDARIO.Combivis.Base.ParameterList.Editor.Forms.Dialogs;
    using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
    using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel.VirtualListAdapter;
    using ALDARIO.Combivis.Base.ParameterList.Enums;
    using ALDARIO.Combivis.Base.ParameterList.ModelInterfaces;
    using ALDARIO.Combivis.Base.ParameterList.ModelInterfaces.ObjectList;
    using ALDARIO.Combivis.Base.ParameterList.Options;
    using ALDARIO.Combivis.Base.ParameterList.Persistence;
    using ALDARIO.Combivis.Base.ParameterList.Utilities;
    using ALDARIO.Combivis.Base.Properties;
    using ALDARIO.Combivis.Base.PropertyEditor;
    using ALDARIO.Combivis.Controls.Dialogs;
    using ALDARIO.Combivis.Controls.GeneralDialogs;
    using ALDARIO.Combivis.Framework.AppTypes;
    using ALDARIO.Combivis.Utilities;
    using ALDARIO.ALDARIOControlLibrary.Communication;
    using ALDARIO.ParameterModel; using ALDARIO.ParameterModel.ViewModel.Parameter;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    // (host namespace not in the stand-in; nothing of it is used) using PELTELOR.ElreVia.Controls.Enums;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;


    public partial class ALDARIOParameterListEditor : UserControl, IEditor, IEditorView, IView,
                                                  IKEBCommClient, IKEBPrintableEditor, IHasAssociatedOnlineHelpTopic
    {
        private void editParameterSubIndex()
        {
            IDefaultParameterListEntry paraEntry = _currentParameterListNode.ParameterListEntry as IDefaultParameterListEntry;
            if (paraEntry == null)
            {
                throw new Exception("Subindex can only be edited for ParameterEntries");
            }

            // Upper bound for the entered subindex. A SubIndex0 parameter keeps the full byte
            // range of 255, and every other parameter is limited to its array length or struct
            // size.
            int iMaxSubIdx = 255;
            if (paraEntry.ListParameter.XML_Parameter.CANopenType != CANopenType.SubIndex0)
            {
                iMaxSubIdx = paraEntry.ListParameter.XML_Parameter.ArrayLengthOrStructSize;
            }

            // In CANopen mode the stored subindex is proposed unchanged. Otherwise a value is
            // derived from the set code, because the entry stores a set code and not a subindex.
            byte iAssumedSubIdx = paraEntry.ListParameter.SubIndex;
            if (!paraEntry.ListParameter.UseCANopenMode)
            {
                // A set code counts as a single set only if it is between 1 and 255 and has
                // exactly one bit set. For example, 0x04 passes and is converted to a subindex,
                // while 0x06 (two bits) or 0 goes to the fallbacks below.
                if (paraEntry.SetCode > 0 && paraEntry.SetCode < 256 && ALDARIOAlgorithms.CountTrueBits(paraEntry.SetCode) == 1)
                {
                    if (paraEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.SubIndex0)
                    {
                        iAssumedSubIdx = 0; // can only be set 0 if CanOpenSubIdx0 Parameter -> so we ignore the settings
                    }
                    else
                    {
                        iAssumedSubIdx = ALDARIO.Combivis.Base.DeviceCommSettings.DeviceCommSettingsHelper.ServiceHelper.ConvertSetCodeToSubIndex(paraEntry.SetCode);
                    }
                }
                else if (paraEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.SubIndex0 && !paraEntry.ListParameter.XML_Parameter.IsSetProgrammable)
                {
                    // When there is no single-set code, a SubIndex0 parameter that is not set
                    // programmable can only address subindex 0.
                    iAssumedSubIdx = 0; // can only be set 0 if CanOpenSubIdx0 Parameter -> so we ignore the settings
                }
                else
                {
                    // Any other case proposes subindex 1 as the starting value.
                    iAssumedSubIdx = 1;
                }
            }
            // The dialog range stays 0..255, which matches the byte-sized subindex. Only the
            // suggested maximum follows iMaxSubIdx.
            CommonPropertyEditor.SINGLETON.InitializeNumericInput("SubIndex", iAssumedSubIdx, 0, 255, 0, iMaxSubIdx);
            // The handlers are attached each time an edit starts. The property editor is a shared
            // singleton, so these handlers have to be detached again when the edit ends, or a
            // later edit fires them twice.
            CommonPropertyEditor.SINGLETON.NumericValueEntered += this.PropertyEditor_NumericValueEntered;
            CommonPropertyEditor.SINGLETON.CancelClicked += this.PropertyEditor_CancelClicked;
        }

        /// <summary>
        /// Initializes the edit of the parameters user defined name in the property editor
        /// </summary>
        private void editParameterUserDefinedName()
        {
            displayStringInPropertyEditor(Resources.rsParameterListHeaderParamUserName, this._currentParameterListNode.ParameterListEntry.UserDefinedName, true);
        }

        /// <summary>
        /// Initializes the selection of the device-ref for the parameter in the parameter list in the property editor
        /// </summary>
        private void editCurrentDeviceReferenceNumber()
        {
            ushort selectedDeviceRef;
            // -1 means no preselection in the dialog. It is replaced by the device reference of
            // the first selected default parameter.
            int referenceForListDialog = -1;
            foreach (TreeTableViewNode selectedNode in treeTableViewParameters.SelectedNodes)
            {
                ALDARIOParameterListNode listNode = treeTableViewParameters.GetModelNode(selectedNode) as ALDARIOParameterListNode;
                // Only default-type entries carry a device reference. Special entries such as
                // pauses or empty lines are skipped.
                if (listNode != null && listNode.ParameterListEntry != null && listNode.ParameterListEntry.Type == SpecialListParameterType.def)
                {
                    referenceForListDialog = listNode.ParameterListEntry.DeviceReference;
                    break;
                }
            }
            // If the dialog is cancelled, none of the selected nodes change.
            DialogResult selectionResult = ALDARIOUtilities.CreateDeviceRefSelectionDialog().SelectDeviceReference(out selectedDeviceRef, referenceForListDialog);
            if (selectionResult != DialogResult.OK)
            {
                return;
            }
            applyNewDeviceReferenceForSelectedNodes(selectedDeviceRef);
        }

        /// <summary>
        /// Initializes the selection of the AccessFlags for the parameter in the parameter list in the property editor
        /// </summary>
        private void editParameterReadWriteFlags()
        {
            IDefaultParameterListEntry selectedEntry = _currentParameterListNode.ParameterListEntry as IDefaultParameterListEntry;
            if (selectedEntry != null)
            {
                CommonPropertyEditor.SINGLETON.InitializeDropDownSelectionInput("R/W",
                                                                        Enum.GetValues(typeof(ParameterAccessModes)),
                                                                        selectedEntry.AccessMode);
                CommonPropertyEditor.SINGLETON.CancelClicked += this.PropertyEditor_CancelClicked;
                CommonPropertyEditor.SINGLETON.DropDownValueEntered += this.PropertyEditor_DropDownValueEntered;
            }
        }

        private void showParameterColumnContents(string valueName, int columnIndex)
        {
            // A negative index means the column is not currently displayed. In that case the
            // property editor is cleared rather than showing a value.
            if (columnIndex < 0)
            {
                this.setParameterInPropertyEditor(null);
                return;
            }
            displayStringInPropertyEditor(valueName, _currentParameterListNode.GetValue(columnIndex).ToString());
        }

        /// <summary>
        /// Shows the ID text of the selected parameter in the property editor
        /// </summary>
        private void showParameterIDText()
        {
            showParameterColumnContents(Resources.rsParameterListHeaderParamIDText,
                                        _treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParamID));
        }

        /// <summary>
        /// Shows the address of the selected parameter in the property editor
        /// </summary>
        private void showParameterAddress()
        {
            showParameterColumnContents(Resources.rsParameterListHeaderParamAddress,
                                        _treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParamAddress));
        }

        /// <summary>
        /// Shows the row index of the selected parameter in the property editor
        /// </summary>
        private void showRowIndex()
        {
            showParameterColumnContents(Resources.rsParameterListHeaderSequenceNumber,
                                        _treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.RowIndex));
        }

        /// <summary>
        /// Shows the name of the selected parameter in the property editor
        /// </summary>
        private void showParameterName()
        {
            showParameterColumnContents(Resources.rsParameterListHeaderParamOriginalName,
                                        _treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.OriginalName));
        }

        /// <summary>
        /// Shows the device name of the selected parameter in the property editor
        /// </summary>
        private void showDeviceName()
        {
            showParameterColumnContents(Resources.rsParameterListHeaderDeviceName,
                                        _treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.DeviceName));
        }

        /// <summary>
        /// Recreates the tree treeTableViewParameters.with new view model
        /// </summary>
        private void updateDisplay()
        {
            // The model is refilled first, because the cfgid texts and the comment below are read
            // from the refreshed view model.
            refillParameterListModel(true);
            updateSourceCfgidsDisplay();
            updateDestCfgidsDisplay();
            toolStripMenuItemDisplayGridLines.Checked = treeTableViewParameters.GridLines;
            textBoxWorkListComment.Text = this.getViewModel(false).Comment;

            IDeviceObject deviceObject = this.getParentDeviceObject();
            // Creating a complete list needs a parent device object, so the menu item and its
            // separator are hidden when there is none.
            toolStripMenuItemCreateCompleteList.Visible = (deviceObject != null);
            toolStripSeparatorCreateCompleteList.Visible = (deviceObject != null);
        }

        /// <summary>
        /// Invalidates all nodes in the tree view to redraw them
        /// </summary>
        private void invalidateAllNodes()
        {
            // Layout and painting are suspended while every root node is refreshed, so the view
            // redraws once at the end and not per node.
            treeTableViewParameters.SuspendLayout();
            treeTableViewParameters.BeginUpdate();
            foreach (TreeTableViewNode node in treeTableViewParameters.Nodes)
            {
                ALDARIOParameterListNode listNode = treeTableViewParameters.GetModelNode(node) as ALDARIOParameterListNode;
                refreshNodeDisplay(listNode);
            }
            treeTableViewParameters.ResumeLayout();
            treeTableViewParameters.EndUpdate();
        }

        private void toolStripCheckEnabled()
        {
            checkEnableDeviceReferenceEditing();

            //Entfernen
            toolStripMenuItemRemoveParameters.Enabled = treeTableViewParameters.SelectedNodes.Count > 0;

            //Kopieren
            toolStripMenuItemCopy.Enabled = treeTableViewParameters.SelectedNodes.Count > 0;

            //Ausschneiden
            toolStripMenuItemCut.Enabled = toolStripMenuItemCopy.Enabled;

            //Einfügen
            try
            {
                // Reading the clipboard can throw ExternalException, for example when another
                // process holds it. Paste is then disabled rather than letting the error reach the
                // menu.
                toolStripMenuItemPaste.Enabled = ParameterClipBoard.SINGLETON.HasParameters();
            }
            catch (ExternalException)
            {
                toolStripMenuItemPaste.Enabled = false;
            }
        }

        /// <summary>
        /// Updates the text of the source cfgids text box
        /// </summary>
        private void updateSourceCfgidsDisplay()
        {
            List<Int32> allConfigIDs = new List<Int32>();
            // Device and operator config IDs are collected into one list, device IDs first.
            // Duplicates are not removed.
            allConfigIDs.AddRange(ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllDeviceConfigIdsForDeviceReferences(this.getDeviceReferencesOfParameterListsDeviceParameters(), _projectHandle));
            allConfigIDs.AddRange(ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllOperatorConfigIdsForDeviceReferences(this.getDeviceReferencesOfParameterListsOperatorParameters(), _projectHandle));

            // With no config IDs the text box is cleared. Otherwise the IDs are joined with ", ",
            // e.g. 12, 40, 7.
            if (allConfigIDs.Count <= 0)
            {
                textBoxSourceCfgids.Text = string.Empty;
                return;
            }
            textBoxSourceCfgids.Text = allConfigIDs[0].ToString();
            for (int i = 1; i < allConfigIDs.Count; ++i)
            {
                textBoxSourceCfgids.Text += ", " + allConfigIDs[i];
            }
        }

        /// <summary>
        /// Updates the text of the destination cfgids text box
        /// </summary>
        private void updateDestCfgidsDisplay()
        {
            textBoxDestCfgids.Text = String.Join(", ", getViewModel(false).ValidDestinationConfigIDs);
        }

        /// <summary>
        /// Checks if the the given display column widths indicate to calculate the column widths automatically. Widths summing up to 0 indicate to calculate the columns automatically.
        /// </summary>
        /// <returns>True if the display columns width should be calculated automatically</returns>
        private bool calculateAdaptColumnWidthAutomatically(List<int> columnsWidths)
        {
            int completeColumnWidth = 0;

            // A null or empty list sums to 0 and therefore counts as automatic width calculation.
            if (columnsWidths != null)
            {
                foreach (int i in columnsWidths)
                {
                    completeColumnWidth += i;
                }
            }

            return completeColumnWidth == 0;
        }



        /// <summary>
        /// This method checks whether the device reference for selected nodes can be changed.
        /// </summary>
        private void checkEnableDeviceReferenceEditing()
        {
            bool selectedNodesContainDefaultParameters = false;
            foreach (TreeTableViewNode selectedNode in treeTableViewParameters.SelectedNodes)
            {
                ALDARIOParameterListNode listNode = treeTableViewParameters.GetModelNode(selectedNode) as ALDARIOParameterListNode;
                if (listNode != null && listNode.ParameterListEntry != null && listNode.ParameterListEntry.Type == SpecialListParameterType.def)
                {
                    selectedNodesContainDefaultParameters = true;
                    break;
                }
            }
            toolStripMenuItemEditDeviceReference.Enabled = selectedNodesContainDefaultParameters;
        }



        /// <summary>
        /// Handles a click on the "Paste" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemPaste_Click(object sender, EventArgs e)
        {
            pasteParameters();
        }

        /// <summary>
        /// Handles a click on the "Copy" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemCopy_Click(object sender, EventArgs e)
        {
            copySelection();
        }


        /// <summary>
        /// Adds parameters for monitoring of the current online values of the onscreen parameters the online list.
        /// </summary>
        private void toolStripMenuItemWatchOnscreen_Click(object sender, EventArgs e)
        {
            treeTableViewParameters.Cursor = Cursors.WaitCursor;

            // The two watch modes exclude each other. Turning on one clears the other, and both
            // flags are then written to the model before the ring list is rebuilt.
            toolStripMenuItemWatchOnscreen.Checked = !toolStripMenuItemWatchOnscreen.Checked;
            if (toolStripMenuItemWatchOnscreen.Checked)
            {
                this.toolStripMenuItemWatchSelected.Checked = false;
            }
            IParameterList now_model = this.getViewModel(true);
            now_model.MonitorVisibleParameters = toolStripMenuItemWatchOnscreen.Checked;
            now_model.MonitorSelectedParams    = toolStripMenuItemWatchSelected.Checked;


            // The ring list of continuously read parameters depends on the watch mode, so it has
            // to be rebuilt after the flags change.
            rebuildContinousReadingRingList();
            this.checkDisplayOfCommDisabledWarning();

            treeTableViewParameters.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Adds the selected parameters to the monitor buffer of the commservice. The displayed online values of the list entries are updated as soon as the
        /// commservice extracts values from the device.
        /// </summary>
        private void toolStripMenuItemWatchSelected_Click(object sender, EventArgs e)
        {
            treeTableViewParameters.Cursor = Cursors.WaitCursor;

            // This is the mirror of the on-screen watch toggle: switching to watching the
            // selection turns on-screen watching off.
            toolStripMenuItemWatchSelected.Checked = !toolStripMenuItemWatchSelected.Checked;
            if (toolStripMenuItemWatchSelected.Checked)
            {
                this.toolStripMenuItemWatchOnscreen.Checked = false;
            }
            IParameterList now_model = this.getViewModel(true);
            now_model.MonitorVisibleParameters = toolStripMenuItemWatchOnscreen.Checked;
            now_model.MonitorSelectedParams = toolStripMenuItemWatchSelected.Checked;

            rebuildContinousReadingRingList();
            this.checkDisplayOfCommDisabledWarning();

            treeTableViewParameters.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Handles the clicks on the "upload list" menu item.
        /// </summary>
        private void toolStripMenuItemUploadList_Click(object sender, EventArgs e)
        {
            ExecuteUploadCommand();
        }

        /// <summary>
        /// Handles the click on the "download list" menu item.
        /// </summary>
        private void toolStripMenuItemDownloadList_Click(object sender, EventArgs e)
        {
            ExecuteDownloadCommand();
        }

        /// <summary>
        /// Handles the click on the "remove parameters" menu item.
        /// </summary>
        private void toolStripMenuItemRemoveParameters_Click(object sender, EventArgs e)
        {
            deleteSelection();
        }

        /// <summary>
        /// Handles the click on the "new empty line" menu item.
        /// </summary>
        private void toolStripMenuItemInsertNewLine_Click(object sender, EventArgs e)
        {
            List<IParameterListEntry> entries = new List<IParameterListEntry>();
            entries.Add(ParameterListUtilities.CreateEmptyLineEntry(""));

            insertParameterList(entries, false);
        }

        /// <summary>
        /// Handles the click on the "new pause" menu item.
        /// </summary>
        private void toolStripMenuItemInsertPause_Click(object sender, EventArgs e)
        {
            List<IParameterListEntry> entries = new List<IParameterListEntry>();
            // A new pause entry is created with -2000 as its delay argument.
            entries.Add(ParameterListUtilities.CreateDelayEntry(-2000, ""));

            insertParameterList(entries, false);
        }

        /// <summary>
        /// Handles the click on the "set column width automatically" menu item.
        /// </summary>
        private void toolStripMenuItemColumnsWidthAutomatically_Click(object sender, EventArgs e)
        {
            toolStripMenuItemColumnsWidthAutomatically.Checked = !toolStripMenuItemColumnsWidthAutomatically.Checked;
            IParameterList parametersModel = this.getViewModel(true);
            // Stored widths are always cleared. In automatic mode the columns are fitted to their
            // content, and in manual mode the current widths are stored again.
            parametersModel.ColumnWidths.Clear();
            if (toolStripMenuItemColumnsWidthAutomatically.Checked)
            {
                for (int col = 0; col < treeTableViewParameters.Columns.Count; col++)
                {
                    treeTableViewParameters.AdjustColumnWidth(col, true);
                }
            }
            else
            {
                parametersModel.ColumnWidths = getColumnWidths();
            }
        }

        /// <summary>
        /// Handles a click on the "Cut" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemCut_Click(object sender, EventArgs e)
        {
            cutSelection();
        }

        /// <summary>
        /// Handles a click on the "Edit device reference" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemEditDeviceReference_Click(object sender, EventArgs e)
        {
            editCurrentDeviceReferenceNumber();
        }

        /// <summary>
        /// Handles a click on the "Edit destination configids" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemEditDestCfgIds_Click(object sender, EventArgs e)
        {
            editDestConfigIDs();
        }

        /// <summary>
        /// Handles a click on the "Check against object list" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemQuickCompare_Click(object sender, EventArgs e)
        {
            toolStripMenuItemQuickCompare.Checked = !toolStripMenuItemQuickCompare.Checked;
            // Quick compare changes how each node is drawn, so all nodes are invalidated.
            this._isQuickCompareEnabled = toolStripMenuItemQuickCompare.Checked;

            invalidateAllNodes();
        }

        /// <summary>
        /// Handles a click on the "Display grid lines" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemDisplayGridLines_Click(object sender, EventArgs e)
        {
            toolStripMenuItemDisplayGridLines.Checked = !toolStripMenuItemDisplayGridLines.Checked;
            treeTableViewParameters.GridLines = toolStripMenuItemDisplayGridLines.Checked;
        }

        /// <summary>
        /// Shows the parameter list comparer in front of all other windows using the current list as the source and emty parameter list at the right side
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemCompareList_Click(object sender, EventArgs e)
        {
            // A null right-hand side opens the comparer with an empty list opposite the current
            // one.
            ParameterListComparer listComparer = new ParameterListComparer(this.GetObjectToRead().Object as IPelteVia, null);
            listComparer.Show(SystemInstances.FrameForm);
        }

        /// <summary>
        /// Handles the click on the "create complete list" menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemCreateCompleteList_Click(object sender, EventArgs e)
        {
            // Building a complete list replaces every entry, so the user has to confirm first if
            // the list is not empty.
            if (treeTableViewParameters.Nodes.Count > 0)
            {
                if (ALDARIODialogs.Show(this, ALDARIODialogType.ShowOkCancel,
                        Resources.rsCreateCompleteListWillDeleteAllExistingParameters,
                        ALDARIODialogImage.Question)
                    != ALDARIODialogResult.OK)
                {
                    return;
                }
            }

            try
            {
                IDeviceObject deviceObject = this.getParentDeviceObject();
                int configId = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetConfigIDForDeviceObject(deviceObject);
                int operatorConfigId = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetOperatorCfgIDForDeviceObject(deviceObject);
                ushort deviceReference = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceReferenceForDeviceObject(deviceObject);
                // Sorting by parameter numbers is the default. If the sort mode query is
                // cancelled, the whole operation stops before anything is changed.
                CompleteListSortMode createCompleteListMode = CompleteListSortMode.ParameterNumbers;
                try
                {
                    createCompleteListMode = CompleteListHelper.GetCompleteListSortMode(deviceReference, configId, operatorConfigId);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                bool includeOperatorParameters = false;
                // Operator parameters are only offered when the device has an operator config ID
                // greater than 0.
                if (operatorConfigId > 0)
                {
                    ALDARIODialogResult dlgResult = ALDARIODialogs.Show(this, ALDARIODialogType.ShowYesNo, Resources.rsShallOperatorParametersBeIncluded);
                    if (dlgResult == ALDARIODialogResult.Yes)
                    {
                        includeOperatorParameters = true;
                    }
                }

                // The updates suspended here are always resumed in the finally block, even on an
                // early return or an exception inside the try.
                treeTableViewParameters.Cursor = Cursors.WaitCursor;
                this.treeTableViewParameters.BeginUpdate();
                this.treeTableViewParameters.SuspendLayout();
                
                List<IParameterListEntry> parameterListEntries = new List<IParameterListEntry>();
                // Device parameters come first. When operator parameters are included they are
                // appended after them, using the same device reference and sort mode.
                parameterListEntries.AddRange(
                    CompleteListHelper.CreateCompleteListParameters(createCompleteListMode, configId, deviceReference, true));

                if (includeOperatorParameters)
                {
                    parameterListEntries.AddRange(
                        CompleteListHelper.CreateCompleteListParameters(createCompleteListMode, operatorConfigId, deviceReference, true));
                }

                IParameterList parameterList = this.getViewModel(true);
                // The old entries and their indices are copied before the entries are cleared, so
                // the removal notification can still report what was removed.
                List<IParameterListEntry> currentEntries = new List<IParameterListEntry>(parameterList.Entries);
                List<int> currentIndices = currentEntries.Select(entry => entry.Index).ToList();

                // The model, the adapter root nodes and the removal notification are handled in
                // this order before the insert, so the new entries start from an empty list.
                parameterList.Entries.Clear();
                _treeTableAdapterModel.ClearRootNodes();
                this.OnParametersRemoved(currentIndices, currentEntries);

                this.insertParameterList(parameterListEntries, false);
                if (treeTableViewParameters.Nodes.Count > 0)
                {
                    // Only the first node is left selected and scrolled into view.
                    for (int i = 0; i < treeTableViewParameters.Nodes.Count; i++)
                    {
                        treeTableViewParameters.Nodes[i].Selected = (i == 0);
                    }
                    treeTableViewParameters.Nodes[0].EnsureVisible(0);
                }
            }
            catch (Exception ex)
            {
                ALDARIOUtilities.MessageHandler.MessageBox(ex.Message);
            }
            finally
            {
                this.treeTableViewParameters.EndUpdate();
                this.treeTableViewParameters.ResumeLayout();
                this.treeTableViewParameters.Invalidate();
                treeTableViewParameters.Cursor = Cursors.Default;
                // The source cfgids and the reading ring list depend on the entries, so they are
                // refreshed in the finally block whether or not the creation succeeded.
                this.updateSourceCfgidsDisplay();
                rebuildContinousReadingRingList();
            }
        }

        /// <summary>
        /// Handles the closing of the context menu in the tab of the parameterlist. 
        /// The visible/invisible columns check boxes can be clicked so the closing needs to be cancelled if an check box is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStripColumns_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Clicking a column check box would normally close the menu. Cancelling the close on
            // ItemClicked lets several columns be toggled in one go.
            e.Cancel = e.CloseReason == ToolStripDropDownCloseReason.ItemClicked;
        }

        /// <summary>
        /// Resizing the description box. 
        /// </summary>
        /// <param name="sender"></param>
        private void collapsibleGroupBoxDescription_CollapseBoxClickedEvent(object sender)
        {
            if (collapsibleGroupBoxDescription.IsCollapsed)
            {
                // The full height is saved before collapsing, so expanding can restore the
                // previous splitter position.
                _descriptionBoxFullHeight = collapsibleGroupBoxDescription.FullHeight;
                splitContainer1.Panel1MinSize = 25;
                // The splitter is fixed while collapsed, so the user cannot drag the hidden box
                // open.
                splitContainer1.SplitterDistance = collapsibleGroupBoxDescription.CollapsedHeight - 10;
                splitContainer1.IsSplitterFixed = true;
            }
            else
            {
                splitContainer1.Panel1MinSize = 45;
                splitContainer1.SplitterDistance = _descriptionBoxFullHeight;
                splitContainer1.IsSplitterFixed = false;
            }
        }

        private void textBoxDestCfgids_DoubleClick(object sender, EventArgs e)
        {
            editDestConfigIDs();
        }

        /// <summary>
        /// Handles a click on the links to abort a currently running down-/upload
        /// </summary>
        private void linkLabelAbortUpDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            upDownloadHelper.Abort();
        }

        private void ALDARIOParameterListEditor_SizeChanged(object sender, EventArgs e)
        {
            // The progress panel is kept vertically centred in the control whenever the control is
            // resized.
            panelUpDownloadProgress.Location = new Point(panelUpDownloadProgress.Location.X, this.Height / 2 - panelUpDownloadProgress.Height / 2);
        }

        private void textBoxWorkListComment_TextChanged(object sender, EventArgs e)
        {
            // While the UI is reloading, the text is set by code, so it must not be written back
            // as a user edit.
            if (_reloading)
            {
                return;        // this event is also triggered when we set the text when refreshing the UI
            }
            this.getViewModel(true).Comment = textBoxWorkListComment.Text;
        }

        /// <summary>
        /// Handles the event that the mouse context menu is opened
        /// Enables/disables the menu items related to the actual selection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.toolStripCheckEnabled();
            this.checkEnableDocumentationMenuItem();
        }

        /// <summary>
        /// Event handler for the event that a view is closing.
        /// </summary>
        /// <param name="sender"> The sender of the event </param>
        /// <param name="e"> The event-arguments </param>
        private void Frame_ViewClosing(object sender, ViewCancelEventArgs e)
        {
            if (e.View == this)
            {
                // The view cannot be closed while an upload or download is running. The close is
                // cancelled and the framework registration stays in place.
                if (this.ParameterListState != ParameterListState.Standard)
                {
                    ALDARIOUtilities.MessageHandler.MessageBox(Resources.rsParameterListCannotBeClosedDuringUpDownload, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                    e.Cancel = true;
                    return;
                }
                // The editor unregisters from the framework only when it is this view that is
                // closing.
                this.unregisterFromFramework();
            }
        }

        private void ALDARIOParameterListEditor_GotFocus(object sender, EventArgs e)
        {
            this.toolStripCheckEnabled();
        }

        private void treeTableViewParameters_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Sorting changes the order of the visible rows, so the set of monitored parameters
            // has to be rebuilt.
            SortColumnIndex = e.Column;
            rebuildContinousReadingRingList();
            
        }

        private void treeTableViewParameters_FocusedColumnChanged(object sender, EventArgs e)
        {
            // The previous cell is remembered, so the property editor is refreshed only when the
            // node or column actually changes.
            ALDARIOParameterListNode lastListNode = _currentParameterListNode;
            int lastColumnIndex = _currentColumnIndex;
          
            TreeTableViewNode focusedNode = treeTableViewParameters.GetFocusedNode(out _currentColumnIndex);

            // Make sure this is not triggered before any selection was made
            if (_currentColumnIndex < 0 || focusedNode == null || treeTableViewParameters.SelectedNodes.Count <= 0)
            {
                return;
            }

            _currentParameterListNode = treeTableViewParameters.GetModelNode(focusedNode) as ALDARIOParameterListNode;
            if (_currentParameterListNode == null || (lastColumnIndex == _currentColumnIndex && lastListNode == _currentParameterListNode))
            {
                return;
            }

            this.handleSelectedCellChanged();

            
        }


        private void treeTableViewParameters_Scroll(object sender, EventArgs e)
        {
            // The ring list is rebuilt only when the top visible node changes, not on every scroll
            // event.
            if (_lastTopNode == treeTableViewParameters.TopNode)
            {
                return;
            }

            rebuildContinousReadingRingList();
        }

        private void treeTableViewParameters_Resize(object sender, EventArgs e)
        {
            rebuildContinousReadingRingList();
        }

        /// <summary>
        /// Reaction on activating a cell.
        /// Depending on the column, the device reference is edited or the property editor gets the focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeTableViewParameters_NodeActivate(object sender, EventArgs e)
        {
            if (treeTableViewParameters.SelectedNodes.Count == 0)
            {
                return;
            }

            // The selected cell is refreshed first, because the column switch below reads
            // _currentColumnIndex.
            this.handleSelectedCellChanged();  // selected node was activate -> make sure all information is up-to-date

            ParameterListColumnIndex ColumnIndex = _treeTableAdapterModel.GetColumnForEditorColumnIndex(this._currentColumnIndex);
            // Read-only columns do nothing, the device columns open the device reference dialog,
            // and editable columns move the focus to the property editor.
            switch (ColumnIndex)
            {
                case ParameterListColumnIndex.RowIndex:
                case ParameterListColumnIndex.ParamAddress:
                case ParameterListColumnIndex.ParamID:
                case ParameterListColumnIndex.OriginalName:
                    return;
                case ParameterListColumnIndex.DevRef:
                case ParameterListColumnIndex.DeviceName:
                    editCurrentDeviceReferenceNumber();
                    return;
                case ParameterListColumnIndex.ParamSetI:
                case ParameterListColumnIndex.ParamSetICalc:
                case ParameterListColumnIndex.AccessFlags:
                case ParameterListColumnIndex.ParamUsrName:
                case ParameterListColumnIndex.Direction:
                case ParameterListColumnIndex.PreValue:
                case ParameterListColumnIndex.Value:
                    break;
                default:
                    return;
            }
            IKEBPropertyEditor presenter = CommonPropertyEditor.SINGLETON;
            presenter.TakeFocus();
        }

        private void treeTableViewParameters_SelectionChanged(object sender, EventArgs e)
        {
            // While a standard command runs, the selection changes it causes are ignored, so the
            // command is not triggered a second time.
            if (this._executingStdCommand)
            {
                return;            // prevents execution of CANCEL, COPY, CUT, PASTE, REMOVE Commands twice
            }

            ALDARIOParameterListNode lastListNode = _currentParameterListNode;
            int lastColumnIndex = _currentColumnIndex;

            TreeTableViewNode focusedNode = treeTableViewParameters.GetFocusedNode(out _currentColumnIndex);
            _currentParameterListNode = treeTableViewParameters.GetModelNode(focusedNode) as ALDARIOParameterListNode;

            // In watch-selected mode any change of selection changes the monitored set, even when
            // the focused cell stays the same.
            if (toolStripMenuItemWatchSelected.Checked)
            {
                rebuildContinousReadingRingList();
            }

            if (lastColumnIndex == _currentColumnIndex && lastListNode == _currentParameterListNode)
            {
                return;
            }

            this.handleSelectedCellChanged();
        }

        /// <summary>
        /// Handles the cellwidthchanged-event and syncs the current cell widths in the adapter-model (which is bound to the editor-model)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeTableViewParameters_ColumnWidthChanged(object sender, EventArgs e)
        {
            if (this._reloading)
            {
                return;        // this event is also triggered when we set the widths when refreshing the UI
            }
            // The first width change after loading comes from the initial layout. It is ignored
            // and only marks the GUI as loaded.
            if (!_guiLoaded)
            {
                _guiLoaded = true;
                return;
            }

            // Only a drag with the left mouse button counts as a manual resize, and only that
            // switches automatic column widths off.
            if (!treeTableViewParameters.KeepColumnWidthsAdjusted && Control.MouseButtons == MouseButtons.Left)
            {
                toolStripMenuItemColumnsWidthAutomatically.Checked = false;
            }

            this.getViewModel(true).ColumnWidths = this.getColumnWidths();
        }

        /// <summary>
        /// Triggers the check for enabled menu items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeTableViewParameters_Click(object sender, EventArgs e)
        {
            toolStripCheckEnabled();
        }

        /// <summary>
        /// The tooltip displays the full cell text if its width exceeds the cell width.
        /// The tooltip does not close automatically if the up or down key are pressed.
        /// In addition the hover event is not triggered.
        /// All this is simulated in this method.
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        void treeTableViewParameters_KeyUp(object sender, KeyEventArgs e)
        {
            // Keyboard navigation can move the visible rows without raising a scroll event, so it
            // is routed through the scroll handler to update monitoring.
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Next || e.KeyCode == Keys.Prior || e.KeyCode == Keys.End || e.KeyCode == Keys.Home)
            {
                treeTableViewParameters_Scroll(treeTableViewParameters, EventArgs.Empty);
            }
        }

        private void findInDocumentationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The documentation is shown for the first selected default parameter. If none is
            // selected, nothing happens.
            IDefaultParameterListEntry selectedEntry = this.getSelectedEntries().OfType<IDefaultParameterListEntry>().FirstOrDefault();
            if (selectedEntry == null)
            {
                return;
            }
            ALDARIO.Combivis.AddOns.DocumentDatabase.Interfaces.DocumentDatabaseInterfacesHelper.DocumentDatabaseAccessor.ShowParameterDocumentation(selectedEntry.ListParameter.XML_Parameter);
        }

        /// <summary>
        /// Updates the display when the selected ConfigID has changed for a device.
        /// </summary>
        private void OnlineStatusMonitor_ActiveConfigIDChanged(object sender, Base.OnlineStatus.ConfigIDChangedEventArgs e)
        {
            this.reloadParameterInfosForDeviceReference(e.DeviceReference);
        }

        /// <summary>
        /// Updates the display when a device with its device reference has been removed.
        /// </summary>
        private void OnlineStatusMonitor_DeviceRemoved(object sender, OnlineStatus.DeviceReferenceEventArgs e)
        {
            this.reloadParameterInfosForDeviceReference(e.DeviceReference);
        }

        /// <summary>
        /// Updates the display when a device with its device reference has been added.
        /// </summary>
        private void OnlineStatusMonitor_DeviceAdded(object sender, OnlineStatus.DeviceReferenceEventArgs e)
        {
            this.reloadParameterInfosForDeviceReference(e.DeviceReference);
        }

        /// <summary>
        /// Rereads parameter metrics / infos from framework for parameters with matching device reference.
        /// It is assumed that info provider holds currently updated and correct info.
        /// </summary>
        /// <param name="deviceReference">Devicereference to reload parameter infos for</param>
        private void reloadParameterInfosForDeviceReference(ushort deviceReference)
        {
            SystemInstances.FrameForm.Cursor = Cursors.WaitCursor;
            treeTableViewParameters.BeginUpdate();
            // The status info is read once before the entries are reset, so the parameter
            // information can be rebuilt from the current device state.
            OnlineStatus.OnlineStatusMonitor.SINGLETON.GetDeviceStatusInfo(deviceReference); // make sure status info is read at least once

            // Only default entries with the given device reference are reset and redrawn. All
            // other entries keep their cached information.
            var entriesMatchingDevRef = from entry in this.getViewModel(false).Entries.OfType<IDefaultParameterListEntry>()
                                        where entry.DeviceReference == deviceReference
                                        select entry;

            foreach (IDefaultParameterListEntry paramEntry in entriesMatchingDevRef)
            {
                paramEntry.ResetParameterInformation();
                ALDARIOParameterListNode node = _treeTableAdapterModel.GetParameterListNodeById(paramEntry.PositionID);
                refreshNodeDisplay(node);
            }
            // Painting happens once, after all matching nodes are refreshed. The cfgids,
            // conversion hints, assignment recommendation and ring list are updated afterwards
            // from the new state.
            treeTableViewParameters.EndUpdate();   // triggers paint
            updateSourceCfgidsDisplay();
            updateConversionHints();
            this.updateListDeviceAssignmentRecommendation();
            rebuildContinousReadingRingList();
            SystemInstances.FrameForm.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Incase any device option is changed, update the complete UI based on new change.
        /// </summary>
        void SettingsProvider_DeviceCommSettingsChanged(object sender, EventArgs e)
        {
            this.updateConversionHints();
            this.updateListDeviceAssignmentRecommendation();
        }
        
        /// <summary>
        /// Update the UI if there is a change related to Default setcode or subindex
        /// </summary>
        void Option_OptionDefaultSetOrSubIdxModified(object sender, EventArgs e)
        {
            this.updateConversionHints();
            this.updateListDeviceAssignmentRecommendation();
        }
    }
}
