/*
 * Partial class of a Windows Forms user control that edits a list of device parameters shown in a
 * tree table. This part routes cell selection to the shared CommonPropertyEditor singleton,
 * applies bulk addressing and device-reference edits to the selected rows, feeds the communication
 * layer, and toggles column visibility. The communication layer pulls work through GetNextRequest,
 * which takes SEMA_COMM_REQUEST and serves queued writes before the continuous reading ring list.
 * HandleResponse passes results back, and they are marshalled to the UI thread under the same
 * lock. Bulk edits change list entries and then rebuild the ring list, conversion hints and
 * device-assignment recommendation, so polling and hints follow the new addresses.
 */
namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;

  using PELTELOR.ElreVia.Controls;
  using PELTELOR.ElreVia.Controls.Collections;
  using PELTELOR.ElreVia.Controls.Controls;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.OnlineHelp;
  using PELTELOR.ElreVia.Core.Views;
  using PELTELOR.ElreVia.DeviceObject;
  using static PELTELOR.ElreVia.Core.SystemInstances;

  using ALDARIO.Combivis.Base.Communication;
  using ALDARIO.Combivis.Base.ParameterList.Communication;
  using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
  using ALDARIO.Combivis.Base.ParameterList.Reporting;
  using ALDARIO.Combivis.Base.PropertyEditor;
  using ALDARIO.Combivis.Base.PropertyEditor.EditControls;
  using static ALDARIO.Combivis.Options.OptionAccess; using ALDARIO.Combivis.Options;
  using ALDARIO.Combivis.Utilities;
  using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
  using ALDARIO.ParameterModel; using ALDARIO.ParameterModel.ViewModel.Parameter;
  using ALDARIO.Utilities;


  /// <summary>
  /// Parameter list editor.
  /// </summary>
  public partial class ALDARIOParameterListEditor
  : UserControl,
    IEditor, IEditorView, IKEBCommClient, IKEBPrintableEditor, IHasAssociatedOnlineHelpTopic
  {
    /// <summary>
    /// Picks the editor for the focused cell. When no node is cached, it takes the node from the
    /// focused view row. If no row is focused, it clears the property editor and returns. It then
    /// maps the editor column index to a logical column through the adapter model and opens the
    /// matching show or edit routine. The cached node is reused on later calls, so code that
    /// changes the focused row must reset _currentParameterListNode for a new row to be picked up.
    /// </summary>
    private void handleSelectedCellChanged()
    {
      // check if nodes have to be loaded ..
      if (_currentParameterListNode == null)
      {
        // A focused row whose model node is not a list node leaves the cache null, so the method
        // returns below without touching the property editor.
        if (treeTableViewParameters.FocusedNode != null)
        {
          _currentParameterListNode = treeTableViewParameters.GetModelNode(
          treeTableViewParameters.FocusedNode) as ALDARIOParameterListNode;
        }
        else
        {
          // Clearing the editor here does not stop the method; the null check that follows ends
          // it.
          this.setParameterInPropertyEditor(null);
        }
        if (_currentParameterListNode == null)
        {
          return;
        }
      }

      var columnForEditorColumnIndex = this._treeTableAdapterModel.GetColumnForEditorColumnIndex(this._currentColumnIndex);
      // Falling back to editor column 0 makes a stale index open the editor for the first
      // displayed column instead of doing nothing.
      if (columnForEditorColumnIndex == ParameterListColumnIndex.Invalid)
      {
        // catch old, deactivated edit column
        columnForEditorColumnIndex = this._treeTableAdapterModel.GetColumnForEditorColumnIndex(0);
      }

      switch (columnForEditorColumnIndex)
      {
        // Index, device and system-name columns only display values, for every entry type.
        case ParameterListColumnIndex.NodeIndex:
          this.showRowIndex();
          break;
        case ParameterListColumnIndex.DeviceReferenceValue:
        case ParameterListColumnIndex.DeviceName:
          this.showDeviceName();
          break;
        case ParameterListColumnIndex.AldarioName:
          this.showParameterName();
          break;
        // The user-defined name is editable for every entry type, including headlines and wait
        // entries.
        case ParameterListColumnIndex.UserDefinedName:
        {
          this.editParameterUserDefinedName();
        }
        break;
        // ID text, address, set, sub-index, read/write flags and online value apply only to
        // default parameters. Headline and wait entries clear the property editor instead.
        case ParameterListColumnIndex.ParameterIdText:
          if (_currentParameterListNode.ParameterListEntry.Type != SpecialListParameterType.DefaultParameter)
          {
            this.setParameterInPropertyEditor(null);
            break;
          }
          this.showParameterIDText();
          break;
        case ParameterListColumnIndex.ParameterAddress:
          if (_currentParameterListNode.ParameterListEntry.Type != SpecialListParameterType.DefaultParameter)
          {
            this.setParameterInPropertyEditor(null);
            break;
          }
          this.showParameterAddress();
          break;
        case ParameterListColumnIndex.ParameterSet:
          if (_currentParameterListNode.ParameterListEntry.Type != SpecialListParameterType.DefaultParameter)
          {
            this.setParameterInPropertyEditor(null);
            break;
          }
          this.editParameterSet();
          break;
        case ParameterListColumnIndex.ParameterSubIndex:
          if (_currentParameterListNode.ParameterListEntry.Type != SpecialListParameterType.DefaultParameter)
          {
            this.setParameterInPropertyEditor(null);
            break;
          }
          this.editParameterSubIndex();
          break;
        case ParameterListColumnIndex.ReadWriteFlags:
          if (_currentParameterListNode.ParameterListEntry.Type != SpecialListParameterType.DefaultParameter)
          {
            this.setParameterInPropertyEditor(null);
            break;
          }
          this.editParameterReadWriteFlags();
          break;
          
        case ParameterListColumnIndex.ParameterOfflineValue:
          // The offline value depends on the entry type. Headlines clear the editor, default
          // parameters get the regular value editor, and wait entries get a plain numeric input.
          // Any other type leaves the editor as it is.
          switch (_currentParameterListNode.ParameterListEntry.Type)
          {
            case SpecialListParameterType.Headline:
              this.setParameterInPropertyEditor(null);
              break;
            case SpecialListParameterType.DefaultParameter:
            {
              this.editParameterOfflineValue();
            }
            break;
            case SpecialListParameterType.WaitForTime:
            {
              // The wait entry's delay is edited as a raw integer over the full int range and
              // labelled with the entry's name column plus a millisecond unit.
              IDelayParameterListEntry edit = _currentParameterListNode.ParameterListEntry as IDelayParameterListEntry;

              CommonPropertyEditor.SINGLETON.InitializeNumericInput($"{edit.GetColumnContent(ParameterListColumnIndex.AldarioName)} [ms]",edit.OfflineValue, int.MinValue, int.MaxValue, int.MinValue, int.MaxValue, true);
              // The entered delay comes back through PropertyEditor_NumericValueEntered, not
              // through the parameter value event used for default parameters.
              CommonPropertyEditor.SINGLETON.NumericValueEntered += PropertyEditor_NumericValueEntered;
              CommonPropertyEditor.SINGLETON.CancelClicked += PropertyEditor_CancelClicked;
            }
            break;
          }
          
          break;
        case ParameterListColumnIndex.ParameterOnlineValue:
          if (_currentParameterListNode.ParameterListEntry.Type != SpecialListParameterType.DefaultParameter)
          {
            this.setParameterInPropertyEditor(null);
            break;
          }
          this.editParameterValue();
          break;
        // Comments can be edited on every entry type.
        case ParameterListColumnIndex.Comment:
          this.editParameterComment(true);
          break;
        // Columns with no case of their own show the row index.
        default:
          this.showRowIndex();
          break;
      }
    }
    
    /// <summary>
    /// Loads a parameter into the shared property editor, or clears it when para is null.
    /// enforceWriteable and parameterValue are passed on unchanged. The value-changed handler is
    /// attached only for a real parameter because a cleared editor has nothing to change. The
    /// cancel handler is attached in every case.
    /// </summary>
    private void setParameterInPropertyEditor(IKEBDeviceParameter para, bool enforceWriteable = false, int? parameterValue = null)
    { 
      CommonPropertyEditor.SINGLETON.SetALDARIOParameter(para, enforceWriteable, parameterValue);
      if (para != null)
      {
        CommonPropertyEditor.SINGLETON.ParameterValueChanged += new EventHandler<ALDARIOParameterValueChangedEventArgs>(this.PropertyEditor_ParameterValueChanged);
      }
      CommonPropertyEditor.SINGLETON.CancelClicked += PropertyEditor_CancelClicked;
    }
   

    /// <summary>
    /// Shows a name/value pair as string input. An edited string returns through
    /// PropertyEditor_StringEntered, and cancel through PropertyEditor_CancelClicked.
    /// </summary>
    private void displayStringInPropertyEditor(string name, string value, bool editable)
    {
      CommonPropertyEditor.SINGLETON.InitializeStringInput(name, value, editable);
      CommonPropertyEditor.SINGLETON.StringEntered += new EventHandler<StringEventArgs>(this.PropertyEditor_StringEntered);
      CommonPropertyEditor.SINGLETON.CancelClicked += PropertyEditor_CancelClicked;
    }

    /// <summary>
    /// Each selected row is returned as a model node. Rows whose model node is not a
    /// ALDARIOParameterListNode yield null.
    /// </summary>
    private IEnumerable<ALDARIOParameterListNode> getSelectedModelNodes()
    {
      // This is a lazy iterator, so each enumeration walks the current selection again. The
      // bulk-edit methods enumerate it twice: once to evaluate and once to apply.
      foreach (TreeTableViewNode viewNode in treeTableViewParameters.SelectedNodes)
      {
        var modelNode = treeTableViewParameters.GetModelNode(viewNode) as ALDARIOParameterListNode;
        yield return modelNode;
      }
    }

    /// <summary>
    /// Reports which addressing modes occur among the selected default-parameter entries. OfType
    /// skips headlines and wait entries. A mixed selection sets both flags, and a selection with no
    /// default parameters sets neither.
    /// </summary>
    private void evaluateAddressingModeForSelectedNodes(
      IEnumerable<ALDARIOParameterListNode> selectedNodes,
      out bool containsSetAdressedParameter,
      out bool containsCANopenModeParameter)
    {
      containsCANopenModeParameter = selectedNodes.Select(n => n.ParameterListEntry)
                                                  .OfType<IDefaultParameterListEntry>()
                                                  .Any(e => e.UseCANopenMode);
      containsSetAdressedParameter = selectedNodes.Select(n => n.ParameterListEntry)
                                                  .OfType<IDefaultParameterListEntry>()
                                                  .Any(e => !e.UseCANopenMode);
    }

    /// <summary>
    /// Moves every selected default parameter to set addressing with the given set code. The user
    /// is asked first only when at least one of them is currently in CANopen (sub-index) mode.
    /// </summary>
    private void applyNewSetForSelectedNodes(int newSetCode)
    {
      // query user if he really wants to change the addressing mode of the 
      bool containsCANopenModeParameter;
      bool containsSetAddressedParameter;
      evaluateAddressingModeForSelectedNodes(this.getSelectedModelNodes(), out containsSetAddressedParameter, out containsCANopenModeParameter);
      if (containsCANopenModeParameter)
      {
        // The set code picks the label shown in the prompt. For example, 100 gives "direct",
        // exactly 256 gives "active", and 300 gives "indirect".
        string addModeDescr = newSetCode < 256
                              ? "direct"
                              : newSetCode == 256
                                ? "active"
                                : "indirect";

        // Any answer other than Yes cancels the whole operation before any entry is touched. Yes
        // is the default choice.
        if (Engine.MessageService.Prompt(string.Format("Change addressing mode to '{0} set'?", addModeDescr), PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
        {
          return;
        }
      }

      // Called with true before the entries are changed; the display-only callers such as Print
      // pass false.
      getViewModel(true);
      foreach (ALDARIOParameterListNode selectedNode in getSelectedModelNodes())
      {
        var param = selectedNode.ParameterListEntry as IDefaultParameterListEntry;
        if (param != null)
        {
          // Entries that already use set addressing with the same code are skipped, so unchanged
          // rows are not redrawn. Switching to a set also clears CANopen mode.
          if (param.UseCANopenMode || param.SetCode != newSetCode)
          {
            param.SetCode = newSetCode;
            param.UseCANopenMode = false;
            this.refreshNodeDisplay(selectedNode, false);
          }
        }
      }

      // These follow-up updates run after every accepted call, even when no entry changed, so the
      // reading ring list always matches the current addresses.
      rebuildContinousReadingRingList();
      updateConversionHints();
      updateListDeviceAssignmentRecommendation();
    }

    /// <summary>
    /// Moves every selected default parameter to CANopen sub-index addressing. This mirrors
    /// applyNewSetForSelectedNodes, but here the prompt appears only when set-addressed parameters
    /// would be switched.
    /// </summary>
    private void applyNewSubIndexForSelectedNodes(byte newSubIndex)
    {
      // query user if he really wants to change the addressing mode of the 
      bool containsCANopenModeParameter;
      bool containsSetAddressedParameter;
      this.evaluateAddressingModeForSelectedNodes(this.getSelectedModelNodes(), out containsSetAddressedParameter, out containsCANopenModeParameter);
      if (containsSetAddressedParameter)
      {
        if (Engine.MessageService.Prompt("Change addressing mode to SubIndex?", PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
        {
          return;
        }
      }

      getViewModel(true);
      foreach (ALDARIOParameterListNode selectedNode in getSelectedModelNodes())
      {
        var param = selectedNode.ParameterListEntry as IDefaultParameterListEntry;
        if (param != null)
        {
          // Entries already in CANopen mode with the same sub-index are skipped. All others take
          // the new sub-index and have CANopen mode switched on.
          if (!param.UseCANopenMode || param.SubIndex != newSubIndex)
          {
            param.SubIndex = newSubIndex;
            param.UseCANopenMode = true;
            this.refreshNodeDisplay(selectedNode, false);
          }
        }
      }

      rebuildContinousReadingRingList();
      updateConversionHints();
      updateListDeviceAssignmentRecommendation();
    }

    /// <summary>
    /// Assigns one device reference to all selected default parameters whose reference differs.
    /// Rows whose model node is not a list node, and entries of other types, are ignored.
    /// </summary>
    private void applyNewDeviceReferenceForSelectedNodes(ushort devRef)
    {
      getViewModel(true);
      bool updateRequired = false;
      foreach(TreeTableViewNode viewNode in treeTableViewParameters.SelectedNodes)
      {
        ALDARIOParameterListNode modelNode = treeTableViewParameters.GetModelNode(viewNode) as ALDARIOParameterListNode;
        if (modelNode != null && modelNode.ParameterListEntry != null && modelNode.ParameterListEntry.Type == SpecialListParameterType.DefaultParameter
          && modelNode.ParameterListEntry.DeviceReference != devRef)
        {
          // The ushort argument is widened to int for storage, so values from 0 to 65535 are kept
          // unchanged.
          modelNode.ParameterListEntry.DeviceReference = (int)devRef;
          updateRequired = true;
          this.refreshNodeDisplay(modelNode, false);
        }
      }

      // The follow-up updates, including the source cfgid display, run only when at least one
      // entry actually changed.
      if (updateRequired)
      {
        this.updateSourceCfgidsDisplay();
        rebuildContinousReadingRingList();
        updateConversionHints();
        updateListDeviceAssignmentRecommendation();
      }
    }
    
    private void printToolStripMenuItem_Click(object sender, EventArgs e)
    {
      this.Print();
    }

    #region CommEvents of the ParameterListEditor

    /// <summary>
    /// returns next communication request
    /// </summary>
    /// <returns>communication request</returns>
    public IKEBCommRequest GetNextRequest()
    {
      // Returns null while the control is being disposed or is not yet created. In the Upload
      // state it also returns null while the control is hidden, disabled, or the main frame is
      // minimized, which pauses polling. Outside Upload the request generator can still hand out
      // queued write requests.
      try
      {
        if (this.Disposing)
        {
          // View is disposed --> no handling of response
          return null;
        }

        if (!this.Created)
        {
          // View is not created --> no handling of response
          return null;
        }                

        if (this.ParameterListState == ParameterListState.Upload)
        {
          if (!this.Visible)
          {
            return null;
          }

          if (!this.Enabled)
          {
            return null;
          }

          // check for minimized windows
          if (Engine.Frame.Form.WindowState == FormWindowState.Minimized)
          {
            return null;
          }

          return generateNextRequest();
        }
        else
        {
          // Leaving Upload drops any pending asynchronous request generation, so a later return to
          // Upload starts without it.
          if (_asynchronousRequestGeneration != null)
          {
            _asynchronousRequestGeneration = null;
          }

          return generateNextRequest();
        }
      }
      catch // this function is called by the view thread or by timer
      {
        return null; 
      }
    }

    /// <summary>
    /// handle communication response
    /// </summary>
    /// <param name="response">communication response</param>
    public void HandleResponse(IKEBCommResponse response)
    {
      // Ignores responses without a request. Responses are processed only in the Upload state, so
      // responses arriving in any other state, writes included, are dropped. Exceptions are
      // swallowed so the calling communication thread is not disturbed.
      try
      {
        if ((response == null) || (response.Request == null))
        {
          return;
        }
        else if (this.ParameterListState == ParameterListState.Upload)
        {
          this.handleStandardResponse(response);
        }

      }
      catch (Exception)
      {
      }
    }

    private void handleStandardResponse(IKEBCommResponse response)
    {
      // When called from the communication thread, the method re-queues itself on the UI thread
      // with BeginInvoke and returns at once; the real work runs only on the UI thread.
      if (this.InvokeRequired)
      {
        BeginInvoke(new HandleResponseDelegate(this.handleStandardResponse), new object[] { response });
        return;
      }

      // Holding the same lock as generateNextRequest keeps the write queue and the ring list from
      // changing while a response is applied.
      lock (this.SEMA_COMM_REQUEST)
      {
        ALDARIOListModelParaCommRequest request = response.Request as ALDARIOListModelParaCommRequest;
        IKEBDeviceParameter parameter = request.Parameter;

        // operation performed was read
        if (response.Request.Type == TransactionType.ReadTransaction)
        {
          // Read results are dropped while a menu command runs, and when the request is no longer
          // in the ring list, for example after a rebuild caused by a column toggle or an address
          // change.
          if (this._executingMenuCommand)
          {
            return;
          }

          if (!_continousReadingRingList.Contains(response.Request))
          {
            return;
          }

          // The decision to refresh is taken before HandleReadResponse overwrites the parameter.
          // For example, a stored value of 10 and received data of 12 redraws the row, while the
          // same value and the same result code redraws nothing, so steady polling does not
          // repaint every row.
          bool requestNodeRefresh = false;
          if (parameter.CommunicationResult != response.ResultCode)
          {
            requestNodeRefresh = true;
          }

          // The value is compared only for a successful read, because a failed read carries no
          // usable data.
          if (response.ResultCode == 0 && parameter.Value != response.ReceivedData[0])
          {
            requestNodeRefresh = true;
          }

          parameter.HandleReadResponse(response);

          if (requestNodeRefresh)
          {
            this.refreshNodeValue(request.ParameterListNode, true);
          }
        }
        // operation performed was write
        else if (response.Request.Type == TransactionType.WriteTransaction)
        {
          //// something went wrong writing the parameter ..
          if (response.ResultCode != CommErrorCode.NOERROR)
          {
            // Fehler bei Parameter %0%:%n%Fehlercode: %1%
            string msg = string.Format(Base.Properties.Resources.Error_1_WritingParameter_0_, parameter.GetFullDisplayName(false, true), CommErrorCodeHelper.GetErrorString(response.ResultCode));

            // The error message is tied to the first selected row's PositionID, or 0 when nothing
            // is selected, not necessarily to the row that was written.
            long messageId = 0;
            if (this.treeTableViewParameters.SelectedNodes != null && this.treeTableViewParameters.SelectedNodes.Count > 0)
            {
              ALDARIOParameterListNode node = (ALDARIOParameterListNode)this.treeTableViewParameters.GetModelNode(this.treeTableViewParameters.SelectedNodes[0]);
              if (node != null)
              {
                messageId = node.ParameterListEntry.PositionID;
              }
            }
            ALDARIO.Combivis.Utilities.ALDARIOUtilities.MessageHandler.DefaultMessage(msg, Severity.Error, this._projectHandle, this._objectGuid, messageId);

            //// put focus back in property editor ..
            CommonPropertyEditor.SINGLETON.TakeFocus();
          }
          //// all is well ..
          else
          {
            // A successful write of a parameter flagged IsPASSdisplay adds an information message.
            // The property editor then closes if the option asks for it, and focus returns to the
            // tree.
            if (request.Parameter.XML_Parameter.IsPASSdisplay)
            {
              ALDARIO.Combivis.Utilities.ALDARIOUtilities.MessageHandler.DefaultMessage(
                string.Format("{0}: {1}", request.Parameter.XML_Parameter.LocalizedName, Base.Properties.Resources.rsPASS),
                Severity.Information,
                this._projectHandle,
                this._objectGuid);
            }

            if (OptionAccess.BaseOptions.CloseDialoguesOnOK)
            {
              CommonPropertyEditor.SINGLETON.Close();
            }
            this.treeTableViewParameters.Focus();
            this.treeTableViewParameters.Select();
          }
        }
      }
    }

    /// <summary>
    /// Redraws one row after an online read. It does nothing when the row has no view node or the
    /// online-value column is hidden, since the index is then negative. It also skips the redraw
    /// when the displayed cell text already equals the model's text for that column.
    /// </summary>
    private void refreshNodeValue(ALDARIOParameterListNode node, bool suspendLayout)
    {
      TreeTableViewNode viewNode = this.treeTableViewParameters.GetViewNode(node);
      int onlineValueColumnIndex = this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterOnlineValue);
      if (viewNode == null || onlineValueColumnIndex < 0)
      {
        return;
      }

      if (onlineValueColumnIndex < viewNode.CellValues.Count)
      {
        // smart sync is not working, because object CanCompare gets lost somehow - don't know why ..
        if ((viewNode.CellValues[onlineValueColumnIndex].ToString() == node.GetValue(onlineValueColumnIndex).ToString()))
        {
          return;
        }
      }
                  
      // The change event addresses the node by its index under the adapter model's sentinel root.
      TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(
        this._treeTableAdapterModel.Sentinel,
        this._treeTableAdapterModel.Sentinel.GetIndex(node),
        node);

      try
      {
        // With suspendLayout the view is batched with BeginUpdate, and the finally block always
        // runs the matching EndUpdate, even if raising the change throws.
        if (suspendLayout)
        {
          this.treeTableViewParameters.BeginUpdate();
        }

        this._treeTableAdapterModel.RaiseChanged(eventArgs);
        if (this.toolStripMenuItemColumnsWidthAutomatically.Checked)
        {
          this.treeTableViewParameters.AdjustColumnWidth(onlineValueColumnIndex, true);
        }
      }
      catch (Exception)
      {
      }
      finally
      {
        if (suspendLayout)
        {
          this.treeTableViewParameters.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Redraws a row without any visibility or value check. The bulk edits and column toggles use
    /// it when any cell of the row may have changed. Automatic width adjustment still applies to
    /// the online-value column.
    /// </summary>
    private void refreshNodeDisplay(ALDARIOParameterListNode node, bool suspendLayout)
    {
      TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(
        this._treeTableAdapterModel.Sentinel,
        this._treeTableAdapterModel.Sentinel.GetIndex(node),
        node);

      try
      {
        if (suspendLayout)
        {
          this.treeTableViewParameters.BeginUpdate();
        }

        this._treeTableAdapterModel.RaiseChanged(eventArgs);
        if (this.toolStripMenuItemColumnsWidthAutomatically.Checked)
        {
          int onlineValueColumnIndex = this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterOnlineValue);
          this.treeTableViewParameters.AdjustColumnWidth(onlineValueColumnIndex, true);
        }
      }
      catch (Exception)
      {
      }
      finally
      {
        if (suspendLayout)
        {
          this.treeTableViewParameters.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Redraws a row after an upload or download. It returns early when the row has no view node or
    /// the offline-value column is hidden. It never batches view updates, and automatic width
    /// adjustment targets the online-value column.
    /// </summary>
    private void refreshNodeUpDownloadValue(ALDARIOParameterListNode node)
    {
      TreeTableViewNode viewNode = this.treeTableViewParameters.GetViewNode(node);
      int offlineValueColumnIndex = this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterOfflineValue);
      if (viewNode == null || offlineValueColumnIndex < 0)
      {
        return;
      }
      
      TreeTableModelEventArgs eventArgs = new TreeTableModelEventArgs(
        this._treeTableAdapterModel.Sentinel,
        this._treeTableAdapterModel.Sentinel.GetIndex(node),
        node);

      try
      {
        this._treeTableAdapterModel.RaiseChanged(eventArgs);
        
        // adjust column width
        if (this.toolStripMenuItemColumnsWidthAutomatically.Checked)
        {
          int onlineValueColumnIndex = this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterOnlineValue);
          this.treeTableViewParameters.AdjustColumnWidth(onlineValueColumnIndex, true);
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// generates the next request to send over air
    /// </summary>
    /// <returns></returns>
    private IKEBCommRequest generateNextRequest()
    {
      // Write requests come first, in first-in first-out order, so user writes are not delayed by
      // polling. Only with no pending writes and in the Upload state is the next ring-list read
      // handed out. Otherwise the result is null.
      lock (this.SEMA_COMM_REQUEST)
      {
        // first try to get a request that has to be handled at higher prio (writing parameters)
        if (this._pendingWriteRequests.Count > 0)
        {
          return this._pendingWriteRequests.Dequeue();
        }
        // if no writing ops are pending .. try to get some more values
        else if (this._parameterListState == ParameterListState.Upload)
        {
          return this._continousReadingRingList.GetNextItem();
        }
        else
        {
          return null;
        }
      }
    }


    #endregion

    #region IKEBPrintableEditor

    /// <summary>
    /// Implementation of interface IKEBPrintableEditor
    /// </summary>
    public void Print()
    {
      // Opens a modal report preview built from the view model, fetched with false.
      ParameterListReportPreview dialog = new ParameterListReportPreview(this.getViewModel(false));
      dialog.ShowDialog();
    }

    /// <summary>
    /// Do the editor need a printer setting dialog ...
    /// </summary>
    public bool Printable
    {
      get
      {
        return true;
      }
    }

    #endregion

    /// <summary>
    /// Snapshots the widths of all thirteen logical columns, keyed by logical column rather than by
    /// editor index, because editor indexes shift when a column is shown or hidden. Hidden columns
    /// are recorded as 0, which toggleColumnVisibility reads as "do not restore".
    /// </summary>
    private Dictionary<ParameterListColumnIndex, int> getTempColWidth()
    {
      Dictionary<ParameterListColumnIndex, int> tempColWidth = new Dictionary<ParameterListColumnIndex, int>()
                                                                 {
                                                                   {
                                                                     ParameterListColumnIndex.NodeIndex,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.NodeIndex)
                                                                       ? this.treeTableViewParameters.Columns[
                                                                         this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.NodeIndex)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.DeviceReferenceValue,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.DeviceReferenceValue)
                                                                       ? this.treeTableViewParameters.Columns[
                                                                         this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.DeviceReferenceValue)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.DeviceName,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.DeviceName)
                                                                       ? this.treeTableViewParameters.Columns[this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.DeviceName)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.ParameterAddress,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ParameterAddress)
                                                                       ? this.treeTableViewParameters.Columns[
                                                                         this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterAddress)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.ParameterSubIndex,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ParameterSubIndex)
                                                                       ? this.treeTableViewParameters.Columns[
                                                                         this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterSubIndex)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.ParameterSet,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ParameterSet)
                                                                       ? this.treeTableViewParameters.Columns[this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterSet)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.ReadWriteFlags,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ReadWriteFlags)
                                                                       ? this.treeTableViewParameters.Columns[this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ReadWriteFlags)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.ParameterIdText,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ParameterIdText)
                                                                       ? this.treeTableViewParameters.Columns[
                                                                         this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterIdText)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.AldarioName,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.AldarioName)
                                                                       ? this.treeTableViewParameters.Columns[this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.AldarioName)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.UserDefinedName,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.UserDefinedName)
                                                                       ? this.treeTableViewParameters.Columns[this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.UserDefinedName)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.ParameterOfflineValue,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ParameterOfflineValue)
                                                                       ? this.treeTableViewParameters.Columns[
                                                                         this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterOfflineValue)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.ParameterOnlineValue,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.ParameterOnlineValue)
                                                                       ? this.treeTableViewParameters.Columns[
                                                                         this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.ParameterOnlineValue)].Width
                                                                       : 0
                                                                   },
                                                                   {
                                                                     ParameterListColumnIndex.Comment,
                                                                     this._treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.Comment)
                                                                       ? this.treeTableViewParameters.Columns[this._treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.Comment)].Width
                                                                       : 0
                                                                   }
                                                                 };
      return tempColWidth;
    }

    #region ContextMenu functionality

    /// <summary>
    /// Shows or hides one logical column. Invalid is ignored. _reloading is true for the whole
    /// operation, and the tree is hidden with updates suspended. The finally block restores the
    /// view, the cursor and the flag even if an exception occurs.
    /// </summary>
    private void toggleColumnVisibility(ParameterListColumnIndex column)
    {
      if (column == ParameterListColumnIndex.Invalid)
      {
        return;
      }

      try
      {
        this._reloading = true;
        this.treeTableViewParameters.Cursor = Cursors.WaitCursor;
        this.treeTableViewParameters.BeginUpdate();
        this.treeTableViewParameters.SuspendLayout();
        this.treeTableViewParameters.Visible = false;

        // handle column width  
        var tempColWidth = this.getTempColWidth();

        if (this._treeTableAdapterModel.IsColumnVisible(column))
        {
          this._treeTableAdapterModel.HideColumn(column);
        }
        else
        {
          this._treeTableAdapterModel.ShowColumn(column);
        }

        // Toggling the online-value column rebuilds the ring list, so polling follows whether that
        // column is displayed.
        if (column == ParameterListColumnIndex.ParameterOnlineValue)
        {
          this.rebuildContinousReadingRingList();
        }

        // Only rows from TopNode onward are redrawn, and the walk stops at the first null or
        // invisible node.
        for (var viewNode = this.treeTableViewParameters.TopNode; viewNode != null && viewNode.Visible; viewNode = viewNode.NextVisibleNode)
        {
          var node = this.treeTableViewParameters.GetModelNode(viewNode) as ALDARIOParameterListNode;
          this.refreshNodeDisplay(node, false);
        }

        // Widths are restored only for columns that were visible before, so a newly shown column
        // keeps its default width. The new editor index is looked up again because the positions
        // have moved.
        foreach (ParameterListColumnIndex key in tempColWidth.Keys)
        {
          if (tempColWidth[key] > 0)
          {
            int editorColumnIndex = this._treeTableAdapterModel.GetEditorColumnIndexForColumn(key);
            if (editorColumnIndex >= 0)
            {
              this.treeTableViewParameters.Columns[editorColumnIndex].Width = tempColWidth[key];
            }
          }
        }
        // The widths after the toggle are stored in the view model, fetched with true.
        this.getViewModel(true).ColumnWidths = this.getColumnWidths();
      }
      finally
      {
        this.treeTableViewParameters.EndUpdate();
        this.treeTableViewParameters.ResumeLayout();
        this.treeTableViewParameters.Visible = true;
        this.treeTableViewParameters.Invalidate();
        this.treeTableViewParameters.Cursor = Cursors.Default;
        this._reloading = false;
      }
    }

    /// <summary>
    /// Maps the clicked menu item to its logical column. An unknown sender toggles nothing, but the
    /// menu check state is still refreshed.
    /// </summary>
    private void contextMenuItemColumnVisibility_Click(object sender, EventArgs e)
    {
      if (sender == this.toolStripMenuItemColVisIndex)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.NodeIndex);
      }
      else if (sender == this.toolStripMenuItemColVisDeviceRef)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.DeviceReferenceValue);
      }
      else if (sender == this.toolStripMenuItemColVisDeviceName)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.DeviceName);
      }
      else if (sender == this.toolStripMenuItemColVisName)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.AldarioName);
      }
      else if (sender == this.toolStripMenuItemColVisUserDefName)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.UserDefinedName);
      }
      else if (sender == this.toolStripMenuItemColVisIDText)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.ParameterIdText);
      }
      else if (sender == this.toolStripMenuItemColVisAddress)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.ParameterAddress);
      }
      else if (sender == this.toolStripMenuItemColVisSet)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.ParameterSet);
      }
      else if (sender == this.toolStripMenuItemColVisSubIndex)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.ParameterSubIndex);
      }
      else if (sender == this.toolStripMenuItemColVisRW)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.ReadWriteFlags);
      }
      else if (sender == this.toolStripMenuItemColVisOfflineValue)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.ParameterOfflineValue);
      }
      else if (sender == this.toolStripMenuItemColVisOnlineValue)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.ParameterOnlineValue);
      }
      else if (sender == this.toolStripMenuItemColVisComment)
      {
        this.toggleColumnVisibility(ParameterListColumnIndex.Comment);
      }
      
      this.updateVisibilityMenuState();
    }
    
    #endregion
  }
}
