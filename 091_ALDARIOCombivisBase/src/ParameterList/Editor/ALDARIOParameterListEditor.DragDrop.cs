using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ALDARIO.Combivis.Base.Communication;
using PELTELOR.ElreVia.Controls.Controls;
using ALDARIO.Combivis.Base.ParameterList.Editor.ViewModel;
using static ALDARIO.Combivis.Options.OptionAccess; using ALDARIO.Combivis.Options;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.Combivis.ParameterModel;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Base.ParameterList.Communication;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Combivis.ParameterModel.Option;
using ALDARIO.ParameterModel.Security;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Combivis.Base.Dialogs;
using ALDARIO.Combivis.Base.ParameterList.Dialogs.Setcode;
using ALDARIO.Combivis.Base.PropertyEditor;
// (no such namespace; it would hide ALDARIO.Combivis.Options for relative names) using ALDARIO.Combivis.Base.Options;
using ALDARIO.Combivis.Base.Data;
using ALDARIO.Combivis.Base.ParameterList.Clipboard;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Options.Base;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.Cursors;
using ALDARIO.WPFLibrary.Interop.ExtensionMethods;
using ALDARIO.Combivis.Base.Project.UserActivityStatistics;
using ALDARIO.Utilities.Language;
using ALDARIO.Combivis.Base.Project;
// (host namespace not in the stand-in; nothing of it is used) using PELTELOR.ElreVia.Core.DocumentDataSource.DataModel.XmlDataModel.Export;

namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
	/// <summary>
	/// Provides the editor, which displays a ALDARIO parameter list
	/// </summary>
	public partial class ALDARIOParameterListEditor : System.Windows.Forms.UserControl, PELTELOR.ElreVia.Core.Objects.IEditor, PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Views.IView, ALDARIO.Combivis.Base.Communication.IKEBCommClient, ALDARIO.Combivis.Utilities.IKEBPrintableEditor, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Gets the device references
		/// </summary>
		private ushort[] getDeviceReferencesOfParameterListsDeviceParameters()
		{
			System.Collections.Generic.List<System.Int32> devRefList = new System.Collections.Generic.List<System.Int32>();
			
			foreach (IDefaultParameterListEntry entry in getViewModel().Entries.OfType<IDefaultParameterListEntry>())
			{
				// Operator addresses are excluded. Each device reference appears once, in order of
				// first occurrence.
				if (!ALDARIOUtilities.Common.IsOperatorAddress(entry.Address)
				    && !devRefList.Contains(entry.DeviceReference))
				{
					devRefList.Add(entry.DeviceReference);
				}
			}
			
			// Convert.ToUInt16 throws OverflowException for any reference outside 0..65535.
			return devRefList.ConvertAll<ushort>(System.Convert.ToUInt16).ToArray();
		}
		
		/// <summary>
		/// Gets the device references
		/// </summary>
		private ushort[] getDeviceReferencesOfParameterListsOperatorParameters()
		{
			System.Collections.Generic.List<System.Int32> devRefList = new System.Collections.Generic.List<System.Int32>();
			
			foreach (IDefaultParameterListEntry entry in getViewModel().Entries.OfType<IDefaultParameterListEntry>())
			{
				// Only operator parameters count. Duplicates are skipped, as in the method above.
				if (entry.ListParameter.XML_Parameter.IsOperatorParameter
				    && !devRefList.Contains(entry.DeviceReference))
				{
					devRefList.Add(entry.DeviceReference);
				}
			}
			
			return devRefList.ConvertAll<ushort>(System.Convert.ToUInt16).ToArray();
		}
		
		/// <summary>
		/// Gets the device references
		/// </summary>
		private System.Collections.Generic.IEnumerable<ushort> getDeviceReferencesOfParameterListsAllParameters()
		{
			// This is evaluated lazily, so the entries are read again each time the result is
			// enumerated.
			return getViewModel().Entries
				.OfType<IDefaultParameterListEntry>()
				.Select(entry => entry.DeviceReference)
				.Distinct()
				.Select(i => (ushort)i);
		}
		
		/// <summary>
		/// Returns a list of Integer, which contains the width of all visible columns of the treeTableView 
		/// </summary>
		/// <returns>A list of Integer, which contains the width of all visible columns of the treeTableView</returns>
		/// <seealso cref="ALDARIO.Combivis.Base.ParameterList.Editor.ALDARIOParameterListModel.GetEditorColumnIndexForColumn"/>
		/// <seealso cref="ALDARIOParameterListEditor.restoreColumnWidths"/>
		private System.Collections.Generic.List<int> getColumnWidths()
		{
			System.Collections.Generic.List<System.Int32> allColumnWidthes = new System.Collections.Generic.List<System.Int32>();
			
			// A hidden column is stored as width 0, which restoreColumnWidths reads as "hide".
			System.Int32 colWidthName = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_PARAM_NAME)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_PARAM_NAME)].Width : 0;
			
			System.Int32 colWidthValue = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_PARAM_VALUE)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_PARAM_VALUE)].Width : 0;
			
			System.Int32 colWidthMinValue = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_PARAM_MIN_VALUE)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_PARAM_MIN_VALUE)].Width : 0;
			
			System.Int32 colWidthMaxValue = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_PARAM_MAX_VALUE)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_PARAM_MAX_VALUE)].Width : 0;
			
			System.Int32 colWidthSetCode = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_SET_CODE)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_SET_CODE)].Width : 0;
			
			System.Int32 colWidthParameterAddress = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_PARAM_ADDRESS)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_PARAM_ADDRESS)].Width : 0;
			
			System.Int32 colWidthChecksum = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_CHECKSUM)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_CHECKSUM)].Width : 0;
			
			System.Int32 colWidthOfflineValue = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_OFFLINE_VALUE)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_OFFLINE_VALUE)].Width : 0;
			
			System.Int32 colWidthMonitor = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_MONITOR)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_MONITOR)].Width : 0;
			
			System.Int32 colWidthPosition = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_POSITION)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_POSITION)].Width : 0;
			
			System.Int32 colWidthIndex = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_INDEX)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_INDEX)].Width : 0;
			
			System.Int32 colWidthSubIndex = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_SUBINDEX)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_SUBINDEX)].Width : 0;

			System.Int32 colWidthComment = _treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_COMMENT)
				? this.treeTableViewParameters.Columns[_treeTableAdapterModel.GetEditorColumnIndexForColumn(ParameterListColumnIndex.COLUMN_COMMENT)].Width : 0;

			
			// The order of these entries is the persisted format. restoreColumnWidths maps
			// position i back to (ParameterListColumnIndex)i, so adding or reordering a column
			// means changing both places.
			allColumnWidthes.Add(colWidthName);
			allColumnWidthes.Add(colWidthValue);
			allColumnWidthes.Add(colWidthMinValue);
			allColumnWidthes.Add(colWidthMaxValue);
			allColumnWidthes.Add(colWidthSetCode);
			allColumnWidthes.Add(colWidthParameterAddress);
			allColumnWidthes.Add(colWidthChecksum);
			allColumnWidthes.Add(colWidthOfflineValue);
			allColumnWidthes.Add(colWidthMonitor);
			allColumnWidthes.Add(colWidthPosition);
			allColumnWidthes.Add(colWidthIndex);
			allColumnWidthes.Add(colWidthSubIndex);
			allColumnWidthes.Add(colWidthComment);

			return allColumnWidthes;
		}

		/// <summary>
		/// Set the widths of all columns of the treeTableView.
		/// </summary>
		/// <param name="colWidths">A <see cref="List{T}"/> of <see cref="Int32"/>, which contains column with as it delivered by <see cref="getColumnWidths" /> </param>
		/// <seealso cref="getColumnWidths"/>
		/// <remarks>
		/// Usually it is expected, that the List contains allColumnWith items. For safety reasons,
		/// the index will be checked. so it can handle the list, even it has not all items.
		/// </remarks>
		private void restoreColumnWidths(System.Collections.Generic.List<System.Int32> colWidths)
		{
			if(colWidths == null
			   || colWidths.Count == 0)
			{
				return;
			}

			try
			{
				this._reloading = true;
				// All visibility changes are applied in a first pass and widths in a second. The
				// editor column index of a column depends on which columns are shown, so a width
				// set during the first pass could land on the wrong column.
				this.treeTableViewParameters.SuspendLayout();
				this.treeTableViewParameters.BeginUpdate();
				
				// The view is hidden during the rebuild and made visible again in finally, even if
				// an exception is thrown.
				this.treeTableViewParameters.Visible = false;
				// A shorter list only touches the first Count columns. The remaining columns keep
				// their current state.
				for(int i = 0; i < colWidths.Count; i++)
				{
					// List position i is cast straight to ParameterListColumnIndex. The list order
					// must match the enum order written by getColumnWidths.
					ParameterListColumnIndex ColumnIndex = (ParameterListColumnIndex)i;
					if(ColumnIndex != ParameterListColumnIndex.COLUMN_INVALID)
					{
						// A width of 0 or less means the column was hidden when saved.
						if (colWidths[i] <= 0)
						{
							_treeTableAdapterModel.HideColumn(ColumnIndex);
						}
						else
						{
							_treeTableAdapterModel.ShowColumn(ColumnIndex);
						}
					}
				}
				
				for(int i = 0; i < colWidths.Count; i++)
				{
					ParameterListColumnIndex ColumnIndex = (ParameterListColumnIndex)i;
					if(ColumnIndex != ParameterListColumnIndex.COLUMN_INVALID)
					{
						if (colWidths[i] > 0)
						{
							int columnIndex = _treeTableAdapterModel.GetEditorColumnIndexForColumn(ColumnIndex);
							treeTableViewParameters.Columns[columnIndex].Width = colWidths[i];
						}
					}
				}
				
				updateVisibilityMenuState();
			}
			finally
			{
				this._reloading = false;
				this.treeTableViewParameters.ResumeLayout();
				this.treeTableViewParameters.EndUpdate();
				
				this.treeTableViewParameters.Visible = true;
			}
		}
		
		/// <summary>
		/// Resets and rebuilds the ContinousReadingRingList for online reading for all parameters which are stored here <br/>
		/// The ContinousReadingRingList for online reading contains all parameters, which need to be updated. <br/>
		/// By calling this function, the list of parameters to read will be rebuilded.
		/// </summary>
		private void rebuildContinousReadingRingList()
		{
			
			// The handle and tree nodes must exist, so a disposed or not yet shown control does
			// nothing.
			if(Disposing || IsDisposed || !IsHandleCreated)
			{
				return;
			}
			// The top node is recorded even when the state check below returns early.
			_lastTopNode = treeTableViewParameters.TopNode;
			
			// comm disabled => nothing to read
			if (ParameterListState != ParameterListState.Standard)
			{
				return;
			}

			// The old requests are copied before the list is cleared. Rows that drop out of
			// monitoring can then be found and their stale live value reset.
			ContinousReadingRingList<IKEBCommRequest> tmpOldListForCommResultResetting = new ContinousReadingRingList<IKEBCommRequest>();
			tmpOldListForCommResultResetting.AddRange(_continousReadingRingList);
			lock(SEMA_COMM_REQUEST)
			{
				// Polling only runs while the monitor column is visible. If it is hidden, the else
				// branch empties the list.
				if (_treeTableAdapterModel.IsColumnVisible(ParameterListColumnIndex.COLUMN_MONITOR))
				{
					if (getViewModel().MonitorVisibleParameters)
					{
						_continousReadingRingList.Clear();
						// The walk starts at the top row and stops at the first row that is not
						// displayed, so only rows currently on screen are polled.
						for(TreeTableViewNode curNode = treeTableViewParameters.TopNode; curNode != null && curNode.Displayed; curNode = curNode.NextVisibleNode)
						{
							ALDARIOParameterListNode ttviNode = treeTableViewParameters.GetModelNode(curNode) as ALDARIOParameterListNode;
							// Only PARAM entries are polled, so the list holds no separator or
							// other special rows.
							if((ttviNode != null) && (ttviNode.ParameterListEntry.Type == SpecialListParameterType.PARAM))
							{
								_continousReadingRingList.Add(new ALDARIOListModelParaCommRequest(ttviNode));
							}
						}
					}
					else if (getViewModel().MonitorSelectedParams)
					{
						_continousReadingRingList.Clear();
						// This uses the same on-screen walk as above, but only selected rows are
						// added. A selected row scrolled out of view is not polled.
						for(TreeTableViewNode curNode = treeTableViewParameters.TopNode; curNode != null && curNode.Displayed; curNode = curNode.NextVisibleNode)
						{
							if (curNode.Selected)
							{
								ALDARIOParameterListNode ttviNode = treeTableViewParameters.GetModelNode(curNode) as ALDARIOParameterListNode;
								if((ttviNode != null) && (ttviNode.ParameterListEntry.Type == SpecialListParameterType.PARAM))
								{
									_continousReadingRingList.Add(new ALDARIOListModelParaCommRequest(ttviNode));
								}
							}
						}
					}
					else
					{
						_continousReadingRingList.Clear();
					}
					
					
					System.Collections.Generic.List<ViewModel.ALDARIOParameterListNode> nodesMonitored = new System.Collections.Generic.List<ViewModel.ALDARIOParameterListNode>();
					foreach (ALDARIOListModelParaCommRequest aldarioListModelParaCommRequest in _continousReadingRingList)
					{
						nodesMonitored.Add(aldarioListModelParaCommRequest.ParameterListNode);
					}

					treeTableViewParameters.BeginUpdate();
					foreach (ALDARIOListModelParaCommRequest curRequestInOldList in tmpOldListForCommResultResetting)
					{
						if (!nodesMonitored.Contains(curRequestInOldList.ParameterListNode))
						{
							((IDefaultParameterListEntry)curRequestInOldList.ParameterListNode.ParameterListEntry).ListParameter.SetCommResult(int.MaxValue);
							refreshNodeValue(curRequestInOldList.ParameterListNode);
						}
					}
					treeTableViewParameters.EndUpdate();
				}
				else
				{
					_continousReadingRingList.Clear();
				}
			}
			
			// The indicator is disabled when nothing is polled, but this method only ever sets it
			// visible, never hides it.
			pictureBoxReadingOnlineValuesIsActive.Enabled = _continousReadingRingList.Count > 0;
			if (pictureBoxReadingOnlineValuesIsActive.Enabled)
			{
				pictureBoxReadingOnlineValuesIsActive.Visible = true;
			}
		}
		
		private System.Collections.Generic.IEnumerable<IXML_DeviceViewModel> getDeviceInfosFromProject()
		{
			// Device info is fetched lazily, one configuration at a time, as the caller
			// enumerates.
			foreach (int cfgId in ObjectAndDeviceTreeHelper.GetAllConfigIdsFromProject(true, true, _projectHandle))
			{
				yield return ParameterModelUtilities.GetDeviceInfo(cfgId);
			}
		}
		
		private void checkDisplayOfCommDisabledWarning()
		{
			IParameterList paraList = getViewModel();
			// The warning is shown when neither monitoring mode is on, meaning no values will be
			// polled.
			flowLayoutPanelCommDisabledWarning.Visible = !paraList.MonitorVisibleParameters && !paraList.MonitorSelectedParams;
		}
		
		#region Drag & Drop
		
		private void treeTableViewParameters_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// is there data defined in the parameter format
			if (e.Data.GetDataPresent(ALDARIO.Combivis.Base.ParameterList.Clipboard.ParameterClipBoard.GUID_ParaCB.ToString()))
			{
				// OK, check the allowed drag&drop effect of the data
				if (((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy) ||
					((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move))
				{
					// now get the information
					IClipBoardParameterHelper tmpHelper = e.Data.GetData(ALDARIO.Combivis.Base.ParameterList.Clipboard.ParameterClipBoard.GUID_ParaCB.ToString()) as IClipBoardParameterHelper;
					// If the typed read returns null, the data is read again through the in-domain
					// accessor. Without this, the GetEntries call below would fail on a null
					// helper.
					if (tmpHelper == null)
					{
						// In some cases (remote desktop connection, ...) the cross-app-domain marshalling (BinaryFormatter) does not work properly.
						// We enforce that the data are read via application domain internal read operation to retrieve an instance of the IClipBoardParameterHelper that is located in
						// the same application domain avoiding marshalling attempt directly after the data have been copied to the clipboard. 
						tmpHelper = e.Data.GetDataObjectDataInternal<IClipBoardParameterHelper>(ALDARIO.Combivis.Base.ParameterList.Clipboard.ParameterClipBoard.GUID_ParaCB.ToString());
					}
					System.Collections.Generic.List<IParameterListEntry> draggedEntries = tmpHelper.GetEntries().ToList();
					if (draggedEntries.Count == 0)
					{
						// there is nothing, allow no dropping
						Cursor.Current = Cursors.No;
						e.Effect = DragDropEffects.None;
					}
					else
					{
						if (draggedEntries.Count > 1)
						{
							// multiple lines dragged, use other mouse icon
							Cursor.Current = CursorList.PasteParameterList;
						}
						else
						{
							// single line dragged, use other mouse icon
							Cursor.Current = CursorList.PasteParameter;
						}
						
						// Data from this editor is moved, and data from another editor is copied.
						// The editor's ObjectGuid decides which.
						if (tmpHelper.SourceEditorGuid != this.ObjectGuid)
						{
							//copy from other editor
							e.Effect = DragDropEffects.Copy;
						}
						else
						{
							e.Effect = DragDropEffects.Move;
						}
					}
				}
				else
				{
					// there is nothing, allow no dropping
					Cursor.Current = Cursors.No;
					e.Effect = DragDropEffects.None;
				}
			}
			else
			{
				// there is nothing, allow no dropping
				Cursor.Current = Cursors.No;
				e.Effect = DragDropEffects.None;
			}
			
			// This is reset so the first DragOver always reselects the hovered row.
			_currentParameterListNode = null;
		}
		
		private void treeTableViewParameters_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			IClipBoardParameterHelper tmpHelper = e.Data.GetData(ALDARIO.Combivis.Base.ParameterList.Clipboard.ParameterClipBoard.GUID_ParaCB.ToString()) as IClipBoardParameterHelper;
			if (tmpHelper == null)
			{
				// In some cases (remote desktop connection, ...) the cross-app-domain marshalling (BinaryFormatter) does not work properly.
				// We enforce that the data are read via application domain internal read operation to retrieve an instance of the IClipBoardParameterHelper that is located in
				// the same application domain avoiding marshalling attempt directly after the data have been copied to the clipboard.
				tmpHelper = e.Data.GetDataObjectDataInternal<IClipBoardParameterHelper>(ALDARIO.Combivis.Base.ParameterList.Clipboard.ParameterClipBoard.GUID_ParaCB.ToString());
			}
			System.Collections.Generic.List<IParameterListEntry> draggedEntries = tmpHelper.GetEntries().ToList();
			if (draggedEntries.Count <= 0)
			{
				return;
			}
			
			if (treeTableViewParameters.SelectedNodes.Count > 0)
			{
				// The last selected node is taken as the drop target. DragOver keeps exactly the
				// hovered row selected.
				IParameterListEntry selectedEntry = (treeTableViewParameters.GetModelNode(treeTableViewParameters.SelectedNodes[treeTableViewParameters.SelectedNodes.Count - 1]) as ViewModel.ALDARIOParameterListNode).ParameterListEntry;
				// Dropping a move onto one of the dragged rows themselves is ignored.
				if(selectedEntry != null && e.Effect == DragDropEffects.Move && draggedEntries.Any(entry=> entry.PositionID == selectedEntry.PositionID))
				{
					return;
				}
			}
			
			System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();
			
			System.Collections.Generic.List<IParameterListEntry> OldItems = new System.Collections.Generic.List<IParameterListEntry>();
			IParameterList destPL = getViewModel(true);
			if (e.Effect == DragDropEffects.Move)
			{
				// On a move the dragged rows are removed first. The inserted entries are the same
				// objects still carrying their old positions, so without removal the rows would be
				// duplicated.
				OldItems = destPL.Entries.Where(entry => draggedEntries.Any(draggedEntry => draggedEntry.PositionID == entry.PositionID)).ToList();
				
				// without removing nothing would changed, because the new entries refere to their origin positions
				//set removed indices in descending order that no content is overwritten after remove
				indices = OldItems
					.Select(entry => entry.Index)
					.OrderByDescending(i => i).ToList();
			}
			
			foreach (int index in indices)
			{
				destPL.Entries.RemoveAt(index);
			}
			
			insertParameterList(draggedEntries, e.Effect == DragDropEffects.Move, OldItems);
		}

		private void treeTableViewParameters_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			Point cursorPos = treeTableViewParameters.PointToClient(Control.MousePosition);
			TreeTableViewNode curNode;
			int hitRowIndex;
			curNode = treeTableViewParameters.GetNodeAt(cursorPos.X, cursorPos.Y, out hitRowIndex);
			if (curNode != null)
			{
				// The selection only changes when the hovered row changes, so it does not flicker
				// on every mouse move.
				if (_currentParameterListNode == null || _currentParameterListNode != (treeTableViewParameters.GetModelNode(curNode) as ViewModel.ALDARIOParameterListNode))
				{
					treeTableViewParameters.DeselectAll();
					curNode.Selected = true;
					_currentParameterListNode = treeTableViewParameters.GetModelNode(curNode) as ALDARIOParameterListNode;
				}
			}
			else
			{
				//switch to empty area of treeview
				treeTableViewParameters.DeselectAll();
			}
		}

		private void treeTableViewParameters_NodeDrag(object sender, PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventArgs e)
		{
			if((e.Button & MouseButtons.Left) != 0 && treeTableViewParameters.SelectedNodes.Count > 0)
			{
				DataObject dataObject = new DataObject();
				// The payload carries the source editor's guid, which DragEnter compares to choose
				// copy or move.
				dataObject.SetData(ALDARIO.Combivis.Base.ParameterList.Clipboard.ParameterClipBoard.GUID_ParaCB.ToString(),
				                   new ClipBoardParameterHelper(getSelectedEntries(), this.ObjectGuid));
				treeTableViewParameters.DoDragDrop(dataObject, DragDropEffects.Copy | DragDropEffects.Move);
			}
		}

		private void treeTableViewParameters_GiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
		{
			// Default cursors are used only while scrolling, so the paste cursors set in DragEnter
			// stay visible.
			e.UseDefaultCursors = (e.Effect == DragDropEffects.Scroll);
		}

		private void treeTableViewParameters_DragLeave(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.No;
		}
		
		#endregion
		
		/// <summary>
		/// Gets a string, which represents the parameter list with all selected nodes.
		/// </summary>
		/// <returns>A string, which represents the parameter list with all selected nodes.</returns>
		private string getParameterListAsText()
		{
			System.Text.StringBuilder paramListAsText = new System.Text.StringBuilder();
			string delimeter = OptionHelper.GetALDARIOOption<string>("ClipboardColumnTextDelimeter", "\t", ALDARIOOptionRoot.User);
			
			// A header row of column titles is written only when more than one row is selected.
			if (treeTableViewParameters.SelectedNodes.Count > 1)
			{
				for (int i = 0; i < treeTableViewParameters.Columns.Count; i++)
				{
					paramListAsText.Append(treeTableViewParameters.Columns[i].Text).Append(delimeter);
				}
				paramListAsText.Append(System.Environment.NewLine);
			}
			
			for (int nodeIndex = 0; nodeIndex < treeTableViewParameters.SelectedNodes.Count; nodeIndex++)
			{
				TreeTableViewNode currentNode = treeTableViewParameters.SelectedNodes[nodeIndex];
				for (int columnIndex = 0; columnIndex < treeTableViewParameters.Columns.Count; columnIndex++)
				{
					// Every cell, including the last one in a row, is followed by the delimiter.
					// The delimiter comes from a user option and defaults to a tab.
					paramListAsText.Append(currentNode.CellValues[columnIndex]).Append(delimeter);
				}
				paramListAsText.Append(System.Environment.NewLine);
			}
			
			return paramListAsText.ToString();
		}
		
		/// <summary>
		/// Gets an enumberation of all selected entries
		/// </summary>
		private System.Collections.Generic.IEnumerable<IParameterListEntry> getSelectedEntries()
		{
			foreach (TreeTableViewNode node in treeTableViewParameters.SelectedNodes)
			{
				IParameterListEntry entry = getEntryFromTreeTableViewNode(node);
				if (entry != null)
				{
					yield return entry;
				}
			}
		}
		
		private ALDARIOParameterListNode getALDARIOParameterListNodeFromTreeTableViewNode(TreeTableViewNode treeTableNode)
		{
			if (treeTableNode != null)
			{
				return treeTableViewParameters.GetModelNode(treeTableNode) as ALDARIOParameterListNode;
			}
			return null;
		}
		
		/// <summary>
		/// Returns the item of the parameterlist, which is represented by the treeTableNode.
		/// </summary>
		/// <param name="treeTableNode">A TableViewNode which contains an item of a ALDARIO parameterList</param>
		/// <returns>The item of the parameter list, which is represented by the node.</returns>
		private IParameterListEntry getEntryFromTreeTableViewNode(TreeTableViewNode treeTableNode)
		{
			if (treeTableNode != null)
			{
				ALDARIOParameterListNode ttvNode = getALDARIOParameterListNodeFromTreeTableViewNode(treeTableNode);
				if (ttvNode != null)
				{
					return ttvNode.ParameterListEntry;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Inserts a parameterList, which is given as a <see cref="System.Collections.Generic.List{T}"/>, to the parameterList, which is displayed by the editor.
		/// </summary>
		/// <param name="newEntries">Items of a <see cref="System.Collections.Generic.List`1"/> of type <see cref="IParameterListEntry"/> </param>
		private void insertParameterList(System.Collections.Generic.List<IParameterListEntry> newEntries, bool movedInsideThisList)
		{
			insertParameterList(newEntries, movedInsideThisList, null);
		}

		/// <summary>
		/// Inserts a parameterList, which is given as a <see cref="System.Collections.Generic.List{T}"/>, to the parameterList, which is displayed by the editor.
		/// </summary>
		/// <param name="newEntries">Items of a <see cref="System.Collections.Generic.List`1"/> of type <see cref="IParameterListEntry"/> </param>
		/// <param name="removedEntries">Items of a <see cref="System.Collections.IList"/> of type for removed <see cref="IParameterListEntry"/> </param>
		private void insertParameterList(System.Collections.Generic.List<IParameterListEntry> newEntries, bool movedInsideThisList, System.Collections.Generic.IList<IParameterListEntry> removedEntries)
		{
			// A null or empty list does nothing and leaves the cursor unchanged.
			if (newEntries == null || newEntries.Count == 0)
			{
				return;
			}
			
			this.treeTableViewParameters.Cursor = Cursors.WaitCursor;
			
			IParameterList destPL = getViewModel(true);
			System.Collections.Generic.List<System.Int32> rows = new System.Collections.Generic.List<System.Int32>();
			System.Int32 selectedRow = getSelectedRow();
			// The column is clamped to a valid index. Column 0 is used when the stored index is 0
			// or out of range.
			System.Int32 currentColumn = _currentColumnIndex > 0 && _currentColumnIndex < this.treeTableViewParameters.Columns.Count ? _currentColumnIndex : 0;
			System.Collections.Generic.List<IParameterListEntry> entriesAdded = new System.Collections.Generic.List<IParameterListEntry>();
			foreach (IParameterListEntry entry in newEntries)
			{
				// Entries moved within this list are reinserted as the same objects. Entries from
				// elsewhere are copied, so the source list keeps its own instances.
				IParameterListEntry copiedEntry = movedInsideThisList ? entry : ParameterListUtilities.CopyEntry(entry);
				// The entries go in as one consecutive block starting at the selected row. For
				// example, three entries at row 4 occupy rows 4, 5 and 6, and these are the rows
				// later reselected.
				destPL.Entries.Insert(selectedRow, copiedEntry);
				
				entriesAdded.Add(copiedEntry);
				rows.Add(selectedRow);
				selectedRow++;
			}
			
			if (removedEntries != null && removedEntries.Count > 0)
			{
				// A move is reported with the old indices of the removed entries, so it is
				// recorded as a move rather than an insert.
				this.OnParametersMoved(rows, removedEntries.Select<IParameterListEntry, int>(e => e.Index).ToList(), removedEntries);
			}
			else
			{
				this.OnParametersInserted(rows, entriesAdded);
			}
			
			// The display is refreshed before the new rows are selected by index, so the nodes at
			// those rows exist.
			this.updateDisplay();
			
			foreach (int row in rows)
			{
				this.treeTableViewParameters.Nodes[row].Selected = true;
			}
			if (currentColumn >= 0)
			{
				// Focusing a cell may throw, for example when no node ended up selected. Such a
				// failure is ignored so the insert still completes.
				try
				{
					this.treeTableViewParameters.SelectedNodes[0].Focus(currentColumn);
				}
				catch (System.Exception) {}
			}
			if (rows.Count > 0)
			{
				this.treeTableViewParameters.Nodes[rows[rows.Count - 1]].EnsureVisible(0);
			}
			
			this.rebuildContinousReadingRingList();
			this.updateConversionHints();
			this.updateListDeviceAssignmentRecommendation();
			
			this.treeTableViewParameters.Cursor = Cursors.Default;
		}

		private void editDestConfigIDs()
		{
			System.Collections.Generic.List<int> currentDestinationCfgIds = getViewModel().ValidDestinationConfigIDs;
			System.Collections.Generic.List<int> destinationCfgIds;
			
			// A copy of the current IDs is passed in so the dialog cannot change the live list
			// before OK is pressed.
			if(CfgIDListEditor.EditCfgIdList(ParameterModelUtilities.Initializer.XML_ParameterViewModel.Devices,
			                               getDeviceInfosFromProject(),
			                               new System.Collections.Generic.List<System.Int32>(currentDestinationCfgIds),
			                               out destinationCfgIds,
			                               labelDestCfgids.Text) != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}
			// The two lists are compared as sets, ignoring order and duplicates. Nothing is
			// written when the membership did not change.
			if(   destinationCfgIds.TrueForAll(currentDestinationCfgIds.Contains)
			      && currentDestinationCfgIds.TrueForAll(destinationCfgIds.Contains) )
			{
				return;
			}
			
			
			getViewModel(true).ValidDestinationConfigIDs.Clear();
			getViewModel(true).ValidDestinationConfigIDs.AddRange(destinationCfgIds);
			updateDestCfgidsDisplay();
		}

		/// <summary>
		/// Display dialog for parameter value in offline device config
		/// </summary>
		private void editParameterOfflineValue()
		{
			// This requires _currentParameterListNode to be set. Entries that are not default
			// entries are ignored.
			IDefaultParameterListEntry entry = _currentParameterListNode.ParameterListEntry as IDefaultParameterListEntry;
			if (entry != null)
			{
				setParameterInPropertyEditor(entry.ListParameter, true, entry.OfflineValue);
			}
		}

		/// <summary>
		/// Display dialog for parameter value in live device config
		/// </summary>
		private void editParameterValue()
		{
			IDefaultParameterListEntry entry = _currentParameterListNode.ParameterListEntry as IDefaultParameterListEntry;
			if (entry != null)
			{
				setParameterInPropertyEditor(entry.ListParameter, true, null);
				
				// A nonzero communication result replaces the value text with the communication
				// display string.
				if (entry.ListParameter.CommunicationResult != 0)
				{
					((IKEBPropertyEditor)CommonPropertyEditor.SINGLETON).SetDisplayString(entry.ListParameter.CommunicationDisplayString);
				}
			}
		}

		private void editParameterComment(bool modificationIsAllowed)
		{
			displayStringInPropertyEditor(Resources.rsParameterListHeaderParamComment, _currentParameterListNode.ParameterListEntry.Comment, modificationIsAllowed);
		}
		
		/// <summary>
		/// Displays the setcode editor for the parameter in the selected row
		/// </summary>
		private void editParameterSet()
		{
			IDefaultParameterListEntry entry = _currentParameterListNode.ParameterListEntry as IDefaultParameterListEntry;
			if (entry != null)
			{
				int setCodeForSetEditor = entry.ListParameter.SetCode;
				// In CANopen mode a set code below 256 is replaced by a bit derived from the
				// subindex. Subindex 1..8 maps to bit subindex-1; for example, subindex 3 gives 4.
				// Any other subindex gives 1.
				if (entry.ListParameter.UseCANopenMode && entry.ListParameter.SetCode < 256)
				{
					if (entry.ListParameter.SubIndex > 0 && entry.ListParameter.SubIndex <= 8)
					{
						setCodeForSetEditor = 1 << (entry.ListParameter.SubIndex - 1);
					}
					else
					{
						setCodeForSetEditor = 1;
					}
				}
				
				((IKEBPropertyEditor)CommonPropertyEditor.SINGLETON).InitializeSetCodeEditing(setCodeForSetEditor);
				((IKEBPropertyEditor)CommonPropertyEditor.SINGLETON).SetCodeEntered += new System.EventHandler<ALDARIO.Combivis.Base.PropertyEditor.IntegerEventArgs>(PropertyEditor_SetCodeEntered);
			}
		}
		
		private void PropertyEditor_SetCodeEntered(object sender, ALDARIO.Combivis.Base.PropertyEditor.IntegerEventArgs e)
		{
			// An entered set code is applied only while the current column is the set code column.
			if (_treeTableAdapterModel.GetColumnForEditorColumnIndex(_currentColumnIndex) == ParameterListColumnIndex.COLUMN_SET_CODE)
			{
				applyNewSetForSelectedNodes(e.Value);
			}
		}
	}
}
