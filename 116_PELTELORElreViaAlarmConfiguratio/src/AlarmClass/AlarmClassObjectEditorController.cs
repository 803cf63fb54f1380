/*
 * Edits an alarm class object. It takes value changes, table edits, clipboard commands and focus
 * events from the view and turns each accepted change into an undoable action run through the base
 * class, while pushing current values back to the model listener. Values are read from the object
 * given by GetObjectToRead. Actions are built only when GetObjectToModify yields an object;
 * otherwise the view is reset to the stored value. LoadObjectForEditing builds three table models
 * (notification actions, display options, additional parameter structure) whose change events feed
 * handlers that create actions. Selection is held as row indices, and most detail edits need
 * exactly one non-empty selected row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.NotifiableDetails;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
	/// <summary>
	/// Passes itself as the IAlarmClassObjectModel to every undoable action it creates and to
	/// InputAssistantHelper.GetVariableNotifiableRValueCategory, so those see the same selection
	/// and table models as the view.
	/// </summary>
	internal sealed class AlarmClassObjectEditorController : AlarmObjectEditorController, IAlarmClassObjectEditorViewListener, IAlarmClassObjectModel
	{
		public IAlarmClassObject AlarmClassObjectToModify
		{
			get
			{
				// Any exception from GetObjectToModify or from the cast is swallowed and yields
				// null. Callers treat that exactly like a non-editable object and only redisplay
				// the stored value.
				IAlarmClassObject result = null;
				try
				{
					IMetaObject metaObject = base.GetObjectToModify();
					if (metaObject != null)
					{
						result = (IAlarmClassObject)metaObject.Object;
					}
				}
				catch
				{
				}
				return result;
			}
		}

		public AlarmNotificationTreeTableModel AlarmNotificationTreeTableModel
		{
			get
			{
				return this._alarmNotificationTreeTableModel;
			}
		}

		public DisplayOptionsTreeTableModel DisplayOptionsTreeTableModel
		{
			get
			{
				return this._displayOptionsTreeTableModel;
			}
		}

		public AdditionalParameterStructureTreeTableModel AdditionalParameterStructureTreeTableModel
		{
			get
			{
				return this._additionalParameterStructureTreeTableModel;
			}
		}

		static AlarmClassObjectEditorController()
		{
			// Maps each notifiable interface to the kind of detail view that edits it.
			// HandleAlarmNotifableChanged uses the first key the runtime type implements; a
			// notifiable implementing none of them gets SubObjectUndefined.
			AlarmClassObjectEditorController.s_MapIAlarmNotifiableToSubObject = new Dictionary<Type, SubObject>();
			AlarmClassObjectEditorController.s_MapIAlarmNotifiableToSubObject.Add(typeof(IVariableNotifiable), SubObject.VariableNotifiable);
			AlarmClassObjectEditorController.s_MapIAlarmNotifiableToSubObject.Add(typeof(IMessageNotifiable), SubObject.MessageNotifiable);
			AlarmClassObjectEditorController.s_MapIAlarmNotifiableToSubObject.Add(typeof(IExecuteNotifiable), SubObject.ExecuteNotifiable);
			AlarmClassObjectEditorController.s_MapIAlarmNotifiableToSubObject.Add(typeof(ICallNotifiable), SubObject.CallNotifiable);
		}

		/// <summary>
		/// Undo and redo results move the focus back to the edited position. The factory's
		/// supported instances seed every notification table model built later. The global
		/// ObjectModified subscription triggers a reload when the edited object changes elsewhere.
		/// The flag records that all of this must be undone in UnregisterEventHandler.
		/// </summary>
		internal AlarmClassObjectEditorController(IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectEditorModelListener)
		{
			this._alarmClassObjectEditorModelListener = alarmClassObjectEditorModelListener;
			this._undoMgr.ActionRedone += new UndoEventHandler(this.OnActionUndoneOrRedone);
			this._undoMgr.ActionUndone += new UndoEventHandler(this.OnActionUndoneOrRedone);
			IAlarmNotifiableFactory alarmNotifiableFactory = APEnvironment.CreateAlarmNotifiableFactory();
			this._possibleNotifiables = alarmNotifiableFactory.SupportedInstances;
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(this.OnObjectMgr_ObjectModified);
			this._bEventHandlerRegistered = true;
		}

		~AlarmClassObjectEditorController()
		{
			// Unsubscribes if PresentationLayerDisposed has not already done so; the registration
			// flag makes the second call a no-op.
			this.UnregisterEventHandler();
		}

		private void UnregisterEventHandler()
		{
			// Guarded by the flag so that disposal followed by finalization unsubscribes only
			// once. After this, neither the undo manager, the table models nor the object manager
			// call back into this controller.
			if (this._bEventHandlerRegistered)
			{
				this._undoMgr.ActionRedone -= new UndoEventHandler(this.OnActionUndoneOrRedone);
				this._undoMgr.ActionUndone -= new UndoEventHandler(this.OnActionUndoneOrRedone);
				this.DetachFromModels();
				if (null != this._additionalParameterStructureTreeTableModel)
				{
					this._additionalParameterStructureTreeTableModel.AdditionalParameterStructureChanged -= new AdditionalParameterStructureTreeTableModel.AdditionalParameterStructureEventHandler(this.OnAdditionalParameterStructureChanged);
				}
				APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(this.OnObjectMgr_ObjectModified);
				this._bEventHandlerRegistered = false;
			}
		}

		/// <summary>
		/// Fires for modifications of any object, so the stub's type, project handle and GUID are
		/// checked against the edited object before anything happens.
		/// </summary>
		private void OnObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(IAlarmClassObject).IsAssignableFrom(metaObjectStub.ObjectType) && null != this._metaObject && this._metaObject.ProjectHandle == e.ProjectHandle && this._metaObject.ObjectGuid.Equals(e.ObjectGuid))
			{
				// The selected row indices are copied before Reload and reapplied afterwards, so
				// the detail view again shows the notifiable of the same rows. For example, a
				// selection {2, 4} is saved, Reload runs, and then
				// SelectedNotificationActionsChanged({2, 4}) is called.
				int[] array = null;
				if (this._selectedNotificationActions != null)
				{
					array = new int[this._selectedNotificationActions.Length];
					for (int i = 0; i < array.Length; i++)
					{
						array[i] = this._selectedNotificationActions[i];
					}
				}
				this.Reload();
				if (array != null)
				{
					this.SelectedNotificationActionsChanged(array);
				}
			}
		}

		private bool CanApplyChange
		{
			// False while a reload is in progress, so values pushed to the view during the reload
			// are not turned back into undoable actions. It is also false when there is no
			// readable object.
			get
			{
				return !this._bDuringReload && null != this.AlarmClassObjectToRead;
			}
		}

		private AlarmNotificationTreeTableNode[] SelectedNodes
		{
			get
			{
				AlarmNotificationTreeTableNode[] result = null;
				// Resolves the stored indices to children of the model's Sentinel and drops nodes
				// reporting IsEmpty. Returns null rather than an empty array when nothing remains.
				// For example, indices {0, 3} with row 3 empty give one node.
				if (this._selectedNotificationActions != null && 0 < this._selectedNotificationActions.Length)
				{
					List<AlarmNotificationTreeTableNode> list = new List<AlarmNotificationTreeTableNode>();
					for (int i = 0; i < this._selectedNotificationActions.Length; i++)
					{
						AlarmNotificationTreeTableNode item = (AlarmNotificationTreeTableNode)this._alarmNotificationTreeTableModel.Sentinel.GetChild(this._selectedNotificationActions[i]);
						if (!item.IsEmpty)
						{
							list.Add(item);
						}
					}
					if (0 < list.Count)
					{
						result = list.ToArray();
					}
				}
				return result;
			}
		}

		private IAlarmNotificationAction SelectedAlarmNotificationAction
		{
			get
			{
				AlarmNotificationTreeTableNode[] selectedNodes = this.SelectedNodes;
				IAlarmNotificationAction result = null;
				// Yields an action only for a single selected node, so selecting several rows
				// disables detail editing.
				if (selectedNodes != null && 1 == selectedNodes.Length)
				{
					result = selectedNodes[0].AlarmNotificationAction;
				}
				return result;
			}
		}

		public IAlarmNotifiable SelectedAlarmNotifiable
		{
			get
			{
				IAlarmNotifiable result = null;
				IAlarmNotificationAction selectedAlarmNotificationAction = this.SelectedAlarmNotificationAction;
				if (null != selectedAlarmNotificationAction)
				{
					result = selectedAlarmNotificationAction.Executable;
				}
				return result;
			}
		}

		/// <summary>
		/// The notifiable must be non-null, because GetType is called on it. The detail view is
		/// activated first and then filled with the notifiable's own fields.
		/// </summary>
		public void HandleAlarmNotifableChanged(IAlarmNotifiable alarmNotifiable)
		{
			SubObject subObject = SubObject.SubObjectUndefined;
			foreach (Type type in AlarmClassObjectEditorController.s_MapIAlarmNotifiableToSubObject.Keys)
			{
				if (null != type && type.IsAssignableFrom(alarmNotifiable.GetType()))
				{
					subObject = AlarmClassObjectEditorController.s_MapIAlarmNotifiableToSubObject[type];
					break;
				}
			}
			this._alarmClassObjectEditorModelListener.ActivateDetailView(subObject, alarmNotifiable);
			switch (subObject)
			{
			case SubObject.VariableNotifiable:
			{
				IVariableNotifiable variableNotifiable = alarmNotifiable as IVariableNotifiable;
				this._alarmClassObjectEditorModelListener.LValueChanged(variableNotifiable.LValue);
				this._alarmClassObjectEditorModelListener.RValueChanged(variableNotifiable.RValue);
				break;
			}
			case SubObject.MessageNotifiable:
			{
				IMessageNotifiable messageNotifiable = alarmNotifiable as IMessageNotifiable;
				this._alarmClassObjectEditorModelListener.MessageChanged(messageNotifiable.Message);
				break;
			}
			case SubObject.ExecuteNotifiable:
			{
				IExecuteNotifiable executeNotifiable = alarmNotifiable as IExecuteNotifiable;
				this._alarmClassObjectEditorModelListener.ExecutableChanged(executeNotifiable.Executable);
				// Parameters are shown in the same text form that ParametersChanged later compares
				// against.
				this._alarmClassObjectEditorModelListener.ParametersChanged(ChangeParametersNotifiableAction.ToString(executeNotifiable.Parameters));
				break;
			}
			case SubObject.CallNotifiable:
			{
				ICallNotifiable callNotifiable = alarmNotifiable as ICallNotifiable;
				this._alarmClassObjectEditorModelListener.FunctionblockInstanceChanged(callNotifiable.FunctionblockInstance);
				// For call notifiables, the stored structure component assignments are loaded into
				// the parameter table model, and that model is handed to the view again so it
				// shows this action's assignments.
				this._additionalParameterStructureTreeTableModel.SetStructureComponentAssignments(callNotifiable.StructureComponents);
				this._alarmClassObjectEditorModelListener.AdditionalParameterStructureChanged(callNotifiable.AdditionalParameterStructure);
				this._alarmClassObjectEditorModelListener.SetTableModel(this._additionalParameterStructureTreeTableModel);
				break;
			}
			}
		}

		public override bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Delete, copy and cut need at least one non-empty selected node. Paste only needs
			// some selected index, which may point to an empty row. Select all is always allowed.
			return base.CanExecuteStandardCommand(commandGuid) || (Guids.EDIT_DELETE == commandGuid && null != this.SelectedNodes) || (Guids.EDIT_COPY == commandGuid && null != this.SelectedNodes) || (Guids.EDIT_CUT == commandGuid && null != this.SelectedNodes) || (Guids.EDIT_PASTE == commandGuid && this._selectedNotificationActions != null && 0 < this._selectedNotificationActions.Length) || Guids.EDIT_SELECT_ALL == commandGuid;
		}

		public override void ExecuteStandardCommand(Guid commandGuid)
		{
			// The base class handles the command first. Cut copies before deleting so that the
			// clipboard receives the nodes while they still exist.
			base.ExecuteStandardCommand(commandGuid);
			if (Guids.EDIT_DELETE == commandGuid)
			{
				this.Delete();
				return;
			}
			if (Guids.EDIT_COPY == commandGuid)
			{
				this.CopyToClipboard();
				return;
			}
			if (Guids.EDIT_CUT == commandGuid)
			{
				this.CopyToClipboard();
				this.Delete();
				return;
			}
			if (Guids.EDIT_PASTE == commandGuid)
			{
				this.PasteFromClipboard();
				return;
			}
			if (Guids.EDIT_SELECT_ALL == commandGuid)
			{
				this.SelectAll();
			}
		}

		public override void SetObject(int nProjectHandle, Guid objectGuid)
		{
			base.SetObject(nProjectHandle, objectGuid);
			// After the base class has taken the new object, input assistance is set up for the
			// variable notifiable fields and the call notifiable function block instance field,
			// using the current project handle and application GUID.
			this._alarmClassObjectEditorModelListener.InitializeIntellisenseVariableNotifiable(this._nProjectHandle, this._applObjectGuid, InputAssistantHelper.VariableNotifiableLValueCategory, InputAssistantHelper.GetVariableNotifiableRValueCategory(this), InputAssistantHelper.GetVariableNotifiableIntelliSenseCategory(this));
			this._alarmClassObjectEditorModelListener.InitializeIntellisenseCallNotifiable(this._nProjectHandle, this._applObjectGuid, this._inputAssistantHelper.CallNotifiableFBInstanceCategory, InputAssistantHelper.CallNotifiableFBInstanceIntelliSenseCategory);
		}

		public void PriorityChanged(byte byPriority)
		{
			// This pattern is shared by the other value handlers. Nothing happens during a reload
			// or when the value is unchanged. If the object cannot be modified, the view is set
			// back to the stored value. Otherwise an undoable action records the old and new
			// priority.
			if (this.CanApplyChange)
			{
				IAlarmClassObject alarmClassObjectToRead = this.AlarmClassObjectToRead;
				if (alarmClassObjectToRead.Priority != byPriority)
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.PriorityChanged(alarmClassObjectToRead.Priority);
						return;
					}
					IUndoableAction action = new ChangePriorityAction(alarmClassObjectToModify.Priority, byPriority, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void ArchivingChanged(bool bArchiving)
		{
			if (this.CanApplyChange)
			{
				IAlarmClassObject alarmClassObjectToRead = this.AlarmClassObjectToRead;
				if (alarmClassObjectToRead.Archiving != bArchiving)
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.ArchivingChanged(alarmClassObjectToRead.Archiving);
						return;
					}
					// Unlike the priority action, this action receives only the new flag value.
					IUndoableAction action = new ChangeArchiveFlagAction(bArchiving, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void AcknowledgeMethodChanged(AcknowledgeMethod acknowledgeMethod)
		{
			if (this.CanApplyChange)
			{
				AcknowledgeMethod acknowledgeMethod2 = this.AlarmClassObjectToRead.AcknowledgeMethod;
				if (acknowledgeMethod2 != acknowledgeMethod)
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.AcknowledgeMethodChanged(acknowledgeMethod2);
						return;
					}
					// The notification and display option tables depend on the acknowledge method,
					// so new models are built for the new method. The new notification model
					// starts with no notification actions. Both the old and the new models go into
					// the action, which can reinstate either through SetTableModels.
					AlarmNotificationTreeTableModel alarmNotificationTreeTableModel = this._alarmNotificationTreeTableModel;
					this._alarmNotificationTreeTableModel = new AlarmNotificationTreeTableModel(this._alarmClassObjectEditorModelListener, this._possibleNotifiables, acknowledgeMethod, null, this._nProjectHandle, this._applObjectGuid, InputAssistantHelper.DeactivationVariableCategory, InputAssistantHelper.DeactivationVariableIntelliSenseCategory, InputAssistantHelper.GeneralExpressionRValueCategory, InputAssistantHelper.GeneralExpressionRValueCategory, this._inputAssistantHelper);
					DisplayOptionsTreeTableModel displayOptionsTreeTableModel = this._displayOptionsTreeTableModel;
					this._displayOptionsTreeTableModel = new DisplayOptionsTreeTableModel(acknowledgeMethod, this._nProjectHandle, this._applObjectGuid, this._objectGuid);
					IUndoableAction action = new ChangeAcknowledgeMethodAction(acknowledgeMethod2, acknowledgeMethod, alarmNotificationTreeTableModel, this._alarmNotificationTreeTableModel, displayOptionsTreeTableModel, this._displayOptionsTreeTableModel, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void AcknowledgeSeparatelyChanged(bool bAcknowledgeSeparately)
		{
			if (this.CanApplyChange)
			{
				bool acknowledgeSeparately = this.AlarmClassObjectToRead.AcknowledgeSeparately;
				if (acknowledgeSeparately != bAcknowledgeSeparately)
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(acknowledgeSeparately);
						return;
					}
					IUndoableAction action = new ChangeAcknowledgeSeparatelyFlagAction(bAcknowledgeSeparately, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void SelectedNotificationActionsChanged(int[] selection)
		{
			// Stores the selection first, because SelectedAlarmNotifiable derives from it. The
			// detail view is cleared unless exactly one non-empty row is selected.
			this._selectedNotificationActions = selection;
			IAlarmNotifiable selectedAlarmNotifiable = this.SelectedAlarmNotifiable;
			if (null == selectedAlarmNotifiable)
			{
				this._alarmClassObjectEditorModelListener.ActivateDetailView(SubObject.SubObjectUndefined, null);
				return;
			}
			this.HandleAlarmNotifableChanged(selectedAlarmNotifiable);
		}

		public void LValueChanged(string stLValue)
		{
			IVariableNotifiable variableNotifiable = this.SelectedAlarmNotifiable as IVariableNotifiable;
			// A non-null notifiable implies exactly one selected node, so SelectedNodes[0] exists.
			// The incoming text must be non-null because Equals is called on it. The node's index
			// identifies the row the action changes.
			if (null != variableNotifiable && this.CanApplyChange)
			{
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				int index = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
				if (!stLValue.Equals(variableNotifiable.LValue))
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.LValueChanged(variableNotifiable.LValue);
						return;
					}
					IUndoableAction action = new ChangeLValueAction(alarmNotificationTreeTableNode, index, stLValue, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void RValueChanged(string stRValue)
		{
			IVariableNotifiable variableNotifiable = this.SelectedAlarmNotifiable as IVariableNotifiable;
			if (null != variableNotifiable && this.CanApplyChange)
			{
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				int index = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
				if (!stRValue.Equals(variableNotifiable.RValue))
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.RValueChanged(variableNotifiable.RValue);
						return;
					}
					IUndoableAction action = new ChangeRValueAction(alarmNotificationTreeTableNode, index, stRValue, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void MessageChanged(string stMessage)
		{
			IMessageNotifiable messageNotifiable = this.SelectedAlarmNotifiable as IMessageNotifiable;
			if (null != messageNotifiable && this.CanApplyChange)
			{
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				int index = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
				if (!stMessage.Equals(messageNotifiable.Message))
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.MessageChanged(messageNotifiable.Message);
						return;
					}
					IUndoableAction action = new ChangeMessageNotifiableAction(alarmNotificationTreeTableNode, index, stMessage, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void ExecutableChanged(string stExecutable)
		{
			IExecuteNotifiable executeNotifiable = this.SelectedAlarmNotifiable as IExecuteNotifiable;
			if (null != executeNotifiable && this.CanApplyChange)
			{
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				int index = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
				if (!stExecutable.Equals(executeNotifiable.Executable))
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.ExecutableChanged(executeNotifiable.Executable);
						return;
					}
					IUndoableAction action = new ChangeExecutableNotifiableAction(alarmNotificationTreeTableNode, index, stExecutable, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void ParametersChanged(string stParameters)
		{
			IExecuteNotifiable executeNotifiable = this.SelectedAlarmNotifiable as IExecuteNotifiable;
			if (null != executeNotifiable && this.CanApplyChange)
			{
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				int index = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
				// The stored parameters are converted to their text form so that the comparison
				// and the reset value use the same representation as the view.
				string text = ChangeParametersNotifiableAction.ToString(executeNotifiable.Parameters);
				if (!stParameters.Equals(text))
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.ParametersChanged(text);
						return;
					}
					IUndoableAction action = new ChangeParametersNotifiableAction(alarmNotificationTreeTableNode, index, stParameters, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void SelectExecutable(IWin32Window owner)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = Strings.ExecutableFiles_Filter_Exe;
			openFileDialog.Title = Strings.SelectExecutable_Title;
			// A chosen file goes through ExecutableChanged and so gets the same undo handling as
			// typed input. Cancelling changes nothing.
			if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
			{
				this.ExecutableChanged(openFileDialog.FileName);
			}
		}

		public void FunctionblockInstanceChanged(string stFunctionblockInstance)
		{
			ICallNotifiable callNotifiable = this.SelectedAlarmNotifiable as ICallNotifiable;
			if (null != callNotifiable && this.CanApplyChange)
			{
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				int index = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
				string functionblockInstance = callNotifiable.FunctionblockInstance;
				if (!stFunctionblockInstance.Equals(functionblockInstance))
				{
					IAlarmClassObject alarmClassObjectToModify = this.AlarmClassObjectToModify;
					if (null == alarmClassObjectToModify)
					{
						this._alarmClassObjectEditorModelListener.FunctionblockInstanceChanged(functionblockInstance);
						return;
					}
					IStructureComponentAssignment[] structureComponentAssignments;
					string stAdditionalParameterStructure;
					// Before the action is built, the additional parameter structure for the new
					// instance is resolved and shown. This may also report an error. The structure
					// name and the component assignments both go into the action.
					this.ShowParameterStructure(callNotifiable, stFunctionblockInstance, index, out structureComponentAssignments, out stAdditionalParameterStructure);
					IUndoableAction action = new ChangeFbInstanceNotifiableAction(alarmNotificationTreeTableNode, index, stFunctionblockInstance, stAdditionalParameterStructure, structureComponentAssignments, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		public void FunctionblockInstanceLaunchInputAssistant()
		{
			this._inputAssistantHelper.FunctionblockInstanceLaunchInputAssistant();
		}

		public override void PresentationLayerDisposed()
		{
			base.PresentationLayerDisposed();
			// The base class is notified first, then all subscriptions made by this controller are
			// removed.
			this.UnregisterEventHandler();
		}

		private IAlarmNotificationActionColumnLookup AlarmNotificationActionColumnLookup
		{
			get
			{
				// Created once and reinitialized on every access with the transition count of the
				// selected action's state graph, so column and property lookups match that action.
				// Without a single selection, the previous initialization stays in place.
				if (null == this._alarmNotificationActionColumnLookup)
				{
					this._alarmNotificationActionColumnLookup = new AlarmNotificationTableColumns();
				}
				IAlarmNotificationAction selectedAlarmNotificationAction = this.SelectedAlarmNotificationAction;
				if (null != selectedAlarmNotificationAction)
				{
					this._alarmNotificationActionColumnLookup.Initialize(selectedAlarmNotificationAction.StateGraph.Transitions.Length);
				}
				return this._alarmNotificationActionColumnLookup;
			}
		}

		private string DetermineAdditionalParameterStructure(ICallNotifiable callNotifiable, int iRow, string stFbInstance, out IStructureComponentAssignment[] structureComponents)
		{
			// Resolves the function block instance's type, searches the first matching signature's
			// attributes for AlarmManagerAdditionalData, then resolves the named structure and
			// builds component assignments from it. Returns null when the instance's type cannot
			// be resolved; in that case the error display is left untouched.
			string text = null;
			structureComponents = null;
			IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(this._applObjectGuid);
			IIdentifierInfo[] identifierInfo = precompileContext.GetIdentifierInfo(this._applObjectGuid, stFbInstance);
			if (identifierInfo != null && 0 != identifierInfo.Length && null != identifierInfo[0].Type)
			{
				string text2 = null;
				ISignature[] array = APEnvironment.LanguageModelMgr.FindSignaturesByName(this._nProjectHandle, this._applObjectGuid, this._applObjectGuid, identifierInfo[0].Type.ToString());
				if (array != null && 0 != array.Length && array[0].Attributes != null && 0 != array[0].Attributes.Length)
				{
					for (int i = 0; i < array[0].Attributes.Length; i++)
					{
						// The scan stops at the first attribute that yields a value. A malformed
						// attribute seen before that leaves its error text set.
						if (text != null)
						{
							break;
						}
						// Splits on ":=" and drops empty parts. "AlarmManagerAdditionalData := S"
						// gives two parts, so the value is "S". A bare name gives one part, and
						// the value is then read with GetAttributeValue. Three or more parts, as
						// in "a := b := c", count as invalid syntax.
						string[] array2 = array[0].Attributes[i].Split(new string[]
						{
							":="
						}, StringSplitOptions.RemoveEmptyEntries);
						if (array2[0].Trim().Equals("AlarmManagerAdditionalData"))
						{
							bool flag = true;
							if (2 == array2.Length)
							{
								text = array2[1].Trim();
							}
							else
							{
								if (1 != array2.Length)
								{
									flag = false;
								}
								else
								{
									text = array[0].GetAttributeValue("AlarmManagerAdditionalData");
									flag = !string.IsNullOrEmpty(text);
								}
							}
							if (!flag)
							{
								text2 = string.Format(Strings.InvalidAttributeSyntax_Error, "AlarmManagerAdditionalData");
							}
						}
					}
				}
				if (text != null)
				{
					identifierInfo = precompileContext.GetIdentifierInfo(this._applObjectGuid, text);
					if (identifierInfo != null && 0 != identifierInfo.Length && null != callNotifiable)
					{
						if (null == identifierInfo[0].Signature)
						{
							text2 = string.Format(Strings.TypeNotFound_Error, text);
						}
						else
						{
							try
							{
								// Building the assignments can throw InvalidPOUException for an
								// unsuitable type. The message then names the signature and its
								// POU type, with "Enum" used for enumeration types.
								structureComponents = callNotifiable.CreateStructureComponentAssignments(identifierInfo[0].Signature);
							}
							catch (InvalidPOUException ex)
							{
								string text3 = ex.Signature.POUType.ToString();
								if (ex.Signature.GetFlag(SignatureFlag.EnumType))
								{
									text3 = "Enum";
								}
								text2 = string.Format(Strings.InvalidAdditionalParameterPOUType_Error, ex.Signature.OrgName, text3);
							}
						}
					}
				}
				// Passing null clears a previous error in the view. A real error is also added to
				// the error list at the function block instance field of the given row.
				this._alarmClassObjectEditorModelListener.SetAdditionalParameterStructureError(text2);
				if (text2 != null)
				{
					// The cell position of the row's first column is combined bitwise with the
					// CallNotifiableFBInstance flag to point at the field inside the details.
					EditorPosition eEditorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationTable, iRow, 0) | EditorPosition.CallNotifiableFBInstance;
					this.AddErrorMessage(text2, eEditorPosition);
				}
			}
			return text;
		}

		private void Delete()
		{
			if (null != base.GetObjectToModify())
			{
				// The action receives both the raw indices and the resolved non-empty nodes.
				IUndoableAction action = new DeleteAlarmNotificationTreeTableNodeAction(this._selectedNotificationActions, this.SelectedNodes, this, this._alarmClassObjectEditorModelListener);
				this.ExecuteUndoableAction(action);
			}
		}

		private void SelectAll()
		{
			// Selects every row index, for example {0, 1, 2, 3} for four rows. Empty rows are
			// included in the indices, but SelectedNodes filters them out later.
			int rowCount = this._alarmNotificationTreeTableModel.RowCount;
			this._selectedNotificationActions = new int[rowCount];
			for (int i = 0; i < rowCount; i++)
			{
				this._selectedNotificationActions[i] = i;
			}
			this._alarmClassObjectEditorModelListener.SelectAll();
		}

		private bool CanPaste()
		{
			// True only when the clipboard holds data registered under the
			// "AlarmNotificationActions" format.
			return base.IsClipboardDataOfFormat("AlarmNotificationActions");
		}

		private void CopyToClipboard()
		{
			AlarmNotificationTreeTableNode[] selectedNodes = this.SelectedNodes;
			if (selectedNodes != null)
			{
				IAlarmNotificationAction[] array = new IAlarmNotificationAction[selectedNodes.Length];
				for (int i = 0; i < selectedNodes.Length; i++)
				{
					array[i] = selectedNodes[i].AlarmNotificationAction;
				}
				try
				{
					// The wait cursor is reset in finally, so it is cleared even if writing to the
					// clipboard throws.
					this._alarmClassObjectEditorModelListener.ShowWaitCursor(true);
					AlarmNotificationActionClipboardData data = new AlarmNotificationActionClipboardData(array);
					base.CopyToClipboard(data);
				}
				finally
				{
					this._alarmClassObjectEditorModelListener.ShowWaitCursor(false);
				}
			}
		}

		private void PasteFromClipboard()
		{
			try
			{
				this._alarmClassObjectEditorModelListener.ShowWaitCursor(true);
				IClipboardData fromClipboard = base.GetFromClipboard("AlarmNotificationActions");
				if (fromClipboard != null && null != this.AlarmClassObjectToModify)
				{
					// Clipboard data of another type is ignored. By default, insertion happens at
					// RowCount - 1, which is 4 with five rows. With exactly one selected node,
					// insertion happens at that node's index and the selection is replaced.
					AlarmNotificationActionClipboardData alarmNotificationActionClipboardData = fromClipboard as AlarmNotificationActionClipboardData;
					if (null != alarmNotificationActionClipboardData && alarmNotificationActionClipboardData.AlarmNotificationActions != null)
					{
						int sortIndex = this._alarmNotificationTreeTableModel.RowCount - 1;
						bool bReplaceSelection = false;
						AlarmNotificationTreeTableNode[] selectedNodes = this.SelectedNodes;
						if (selectedNodes != null && 1 == selectedNodes.Length)
						{
							bReplaceSelection = true;
							sortIndex = this.SelectedNodes[0].GetIndex(this.SelectedNodes[0]);
						}
						IUndoableAction action = new InsertAlarmNotificationTreeTableNodeAction(alarmNotificationActionClipboardData.AlarmNotificationActions, sortIndex, bReplaceSelection, this, this._alarmClassObjectEditorModelListener);
						this.ExecuteUndoableAction(action);
					}
				}
			}
			finally
			{
				this._alarmClassObjectEditorModelListener.ShowWaitCursor(false);
			}
		}

		private IAlarmClassObject AlarmClassObjectToRead
		{
			get
			{
				IMetaObject objectToRead = base.GetObjectToRead();
				// The base class must supply a readable object; the assertion only checks this in
				// debug builds.
				Debug.Assert(null != objectToRead);
				return (IAlarmClassObject)objectToRead.Object;
			}
		}

		protected override void LoadObjectForEditing()
		{
			// Scalar values are pushed to the view first. The list of acknowledge methods is
			// supplied before the current method is selected in it.
			IAlarmClassObject alarmClassObjectToRead = this.AlarmClassObjectToRead;
			this._alarmClassObjectEditorModelListener.PriorityChanged(alarmClassObjectToRead.Priority);
			this._alarmClassObjectEditorModelListener.ArchivingChanged(alarmClassObjectToRead.Archiving);
			// Copies the enum values into a typed array, in the order that Enum.GetValues returns
			// them.
			Array values = Enum.GetValues(typeof(AcknowledgeMethod));
			AcknowledgeMethod[] array = new AcknowledgeMethod[values.Length];
			int num = 0;
			foreach (AcknowledgeMethod acknowledgeMethod in values)
			{
				array[num] = acknowledgeMethod;
				num++;
			}
			this._alarmClassObjectEditorModelListener.SetAcknowledgeMethods(array);
			// None is replaced by NoMultiple directly on the read object, without an undoable
			// action, before the models are built from it.
			if (AcknowledgeMethod.None == alarmClassObjectToRead.AcknowledgeMethod)
			{
				alarmClassObjectToRead.AcknowledgeMethod = AcknowledgeMethod.NoMultiple;
			}
			this._alarmClassObjectEditorModelListener.AcknowledgeMethodChanged(alarmClassObjectToRead.AcknowledgeMethod);
			this._alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(alarmClassObjectToRead.AcknowledgeSeparately);
			this._alarmNotificationTreeTableModel = new AlarmNotificationTreeTableModel(this._alarmClassObjectEditorModelListener, this._possibleNotifiables, alarmClassObjectToRead.AcknowledgeMethod, alarmClassObjectToRead.NotificationActions, this._nProjectHandle, this._applObjectGuid, InputAssistantHelper.DeactivationVariableCategory, InputAssistantHelper.DeactivationVariableIntelliSenseCategory, InputAssistantHelper.GeneralExpressionRValueCategory, InputAssistantHelper.GeneralExpressionRValueCategory, this._inputAssistantHelper);
			// The column lookup is sized from the notification model's state transitions before
			// the model reaches the view.
			AlarmStateTransition[] alarmStateTransitions = this._alarmNotificationTreeTableModel.AlarmStateTransitions;
			if (alarmStateTransitions != null)
			{
				int nAcknowledgeTransitionCount = alarmStateTransitions.Length;
				this.AlarmNotificationActionColumnLookup.Initialize(nAcknowledgeTransitionCount);
			}
			this._alarmClassObjectEditorModelListener.SetTableModel(this._alarmNotificationTreeTableModel);
			this._displayOptionsTreeTableModel = new DisplayOptionsTreeTableModel(alarmClassObjectToRead.AcknowledgeMethod, alarmClassObjectToRead, this._nProjectHandle, this._applObjectGuid, this._objectGuid);
			this._alarmClassObjectEditorModelListener.SetTableModel(this._displayOptionsTreeTableModel);
			this._additionalParameterStructureTreeTableModel = new AdditionalParameterStructureTreeTableModel(this._nProjectHandle, this._applObjectGuid, InputAssistantHelper.AdditionalParameterStructureAssignmentCategory, InputAssistantHelper.AdditionalParameterStructureAssignmentIntelliSenseCategory, this._alarmClassObjectEditorModelListener);
			// This subscription is removed only in UnregisterEventHandler, not in
			// DetachFromModels. AttachToModels runs last because it dereferences both table
			// models.
			this._additionalParameterStructureTreeTableModel.AdditionalParameterStructureChanged += new AdditionalParameterStructureTreeTableModel.AdditionalParameterStructureEventHandler(this.OnAdditionalParameterStructureChanged);
			this._alarmClassObjectEditorModelListener.SetTableModel(this._additionalParameterStructureTreeTableModel);
			this.AttachToModels();
		}

		private void OnActionUndoneOrRedone(object sender, UndoEventArgs e)
		{
			// Only undo or redo results that are an EditorPosition move the focus; any other
			// result is ignored.
			if (e.Result is EditorPosition)
			{
				EditorPosition focus = (EditorPosition)e.Result;
				this._alarmClassObjectEditorModelListener.SetFocus(focus);
			}
		}

		public override void FocusGot(string stControl, int iCaretPosition)
		{
			// Maps a detail control name to an editor position flag, but only when the selected
			// notifiable has that field. The flag is combined with the position of the selected
			// row's Details column and sent as the extended caret position. An unrecognized
			// control leaves the selection unchanged.
			EditorPosition eEditorPosition = EditorPosition.Undefined;
			IVariableNotifiable variableNotifiable = this.SelectedAlarmNotifiable as IVariableNotifiable;
			if (null != variableNotifiable)
			{
				switch (stControl)
				{
				case "_LValueControl":
					eEditorPosition = EditorPosition.VariableNotifiableLValue;
					break;
				case "_RValueControl":
					eEditorPosition = EditorPosition.VariableNotifiableRValue;
					break;
				}
			}
			ICallNotifiable callNotifiable = this.SelectedAlarmNotifiable as ICallNotifiable;
			if (null != callNotifiable && "_fbInstanceControl".Equals(stControl))
			{
				eEditorPosition = EditorPosition.CallNotifiableFBInstance;
			}
			if (EditorPosition.Undefined != eEditorPosition)
			{
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				int index = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
				int columnIndex = this.AlarmNotificationActionColumnLookup.GetColumnIndex(AlarmNotificationActionProperty.Details);
				EditorPosition editorPosition = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationTable, index, (byte)columnIndex);
				long nExtendedCaretPosition = (long)(eEditorPosition | editorPosition);
				this._alarmClassObjectEditorModelListener.SetSelection(nExtendedCaretPosition, 0);
			}
		}

		public override void FocusGot(EmbeddedSubelement eWhichTable, int iRow, int iColumn, int iCaretPosition)
		{
			IEditorPositionCalculator2 editorPositionCalculator = APEnvironment.EditorPositionCalculator;
			long num = 0L;
			if (EmbeddedSubelement.DisplayOptionsTable == eWhichTable)
			{
				// For the display options table, the selected notification row's index is combined
				// into the final position.
				AlarmNotificationTreeTableNode alarmNotificationTreeTableNode = this.SelectedNodes[0];
				num = alarmNotificationTreeTableNode.GetIndex(alarmNotificationTreeTableNode);
			}
			else
			{
				// A caret inside the Details cell of a variable notifiable is routed by the " := "
				// operator that FindOperator locates. A caret at or after the second reported
				// position selects the right-hand value, and one at or before the first selects
				// the left-hand value. A caret between them falls through to the plain cell
				// position.
				if (EmbeddedSubelement.AlarmNotificationTable == eWhichTable && AlarmNotificationActionProperty.Details == this.AlarmNotificationActionColumnLookup.GetProperty(iColumn) && 0 <= iCaretPosition)
				{
					IVariableNotifiable variableNotifiable = this.SelectedAlarmNotifiable as IVariableNotifiable;
					if (null != variableNotifiable)
					{
						string text = string.Empty;
						try
						{
							text = variableNotifiable.Details;
						}
						catch (IncompleteConfigurationException)
						{
							return;
						}
						int value;
						int num2;
						if (Utils.FindOperator(text, out value, out num2, new string[]
						{
							" := "
						}))
						{
							if (num2 <= iCaretPosition)
							{
								this.FocusGot("_RValueControl", iCaretPosition);
								return;
							}
							if (iCaretPosition <= value)
							{
								this.FocusGot("_LValueControl", iCaretPosition);
								return;
							}
						}
					}
					ICallNotifiable callNotifiable = this.SelectedAlarmNotifiable as ICallNotifiable;
					if (null != callNotifiable)
					{
						// For a call notifiable, any caret position in the details maps to the
						// function block instance field.
						this.FocusGot("_fbInstanceControl", iCaretPosition);
						return;
					}
				}
			}
			// Default case: the plain cell position, combined with the row index only for the
			// display options table.
			EditorPosition editorPosition = editorPositionCalculator.CalculateEditorPosition(eWhichTable, iRow, (byte)iColumn);
			long nExtendedCaretPosition = num | (long)editorPosition;
			this._alarmClassObjectEditorModelListener.SetSelection(nExtendedCaretPosition, 0);
		}

		public void SetTableModels(AlarmNotificationTreeTableModel alarmNotificationTreeTableModel, DisplayOptionsTreeTableModel displayOptionsTreeTableModel)
		{
			// Detaches from the old models before swapping, so they stop raising edits into this
			// controller. The additional parameter structure model is kept.
			this.DetachFromModels();
			this._alarmNotificationTreeTableModel = alarmNotificationTreeTableModel;
			this._displayOptionsTreeTableModel = displayOptionsTreeTableModel;
			this.AttachToModels();
		}

		public void ShowParameterStructure(ICallNotifiable callNotifiable, string stFunctionblockInstance, int iRow, out IStructureComponentAssignment[] structureComponentAssignments, out string stAdditionalParameterStructure)
		{
			// Both outputs stay null when no call notifiable is given. Otherwise the resolved
			// assignments, even if null, replace the contents of the parameter table.
			structureComponentAssignments = null;
			stAdditionalParameterStructure = null;
			if (null != callNotifiable)
			{
				stAdditionalParameterStructure = this.DetermineAdditionalParameterStructure(callNotifiable, iRow, stFunctionblockInstance, out structureComponentAssignments);
				this._additionalParameterStructureTreeTableModel.SetStructureComponentAssignments(structureComponentAssignments);
			}
		}

		private void AttachToModels()
		{
			// Must be balanced with DetachFromModels; calling it twice without detaching would
			// subscribe every handler twice.
			this._alarmNotificationTreeTableModel.AlarmNotificationAdded += new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(this.OnAlarmNotificationAdded);
			this._alarmNotificationTreeTableModel.AlarmNotificationChanged += new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(this.OnAlarmNotificationChanged);
			this._displayOptionsTreeTableModel.DisplayOptionsChanged += new DisplayOptionsTreeTableModel.DisplayOptionsEventHandler(this.OnDisplayOptionsChanged);
		}

		private void DetachFromModels()
		{
			if (null != this._alarmNotificationTreeTableModel)
			{
				this._alarmNotificationTreeTableModel.AlarmNotificationAdded -= new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(this.OnAlarmNotificationAdded);
				this._alarmNotificationTreeTableModel.AlarmNotificationChanged -= new AlarmNotificationTreeTableModel.AlarmNotificationEventHandler(this.OnAlarmNotificationChanged);
			}
			if (null != this._displayOptionsTreeTableModel)
			{
				this._displayOptionsTreeTableModel.DisplayOptionsChanged -= new DisplayOptionsTreeTableModel.DisplayOptionsEventHandler(this.OnDisplayOptionsChanged);
			}
		}

		private void OnAlarmNotificationAdded(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value)
		{
			// Edits made while the object cannot be modified produce no action. After a change to
			// the first column, the detail view is refreshed for the row's notifiable.
			if (null != this.AlarmClassObjectToModify)
			{
				IUndoableAction action = new AddAlarmNotificationTreeTableNodeAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
				this.ExecuteUndoableAction(action);
				if (node.IsColumnIndex(iCol, 0) && null != node.AlarmNotificationAction)
				{
					this.HandleAlarmNotifableChanged(node.AlarmNotificationAction.Executable);
				}
			}
		}

		private void OnAlarmNotificationChanged(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value)
		{
			if (null != this.AlarmClassObjectToModify)
			{
				IUndoableAction undoableAction = null;
				// Details edits go through a factory that may return null, in which case nothing
				// is recorded. Other columns use the generic node action.
				if (node.ColDetails == iCol)
				{
					undoableAction = ChangeAlarmNotificationDetailTreeTableNodeAction.CreateAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
				}
				else
				{
					undoableAction = new Actions.Notifiable.ChangeAlarmNotificationTreeTableNodeAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
				}
				if (null != undoableAction)
				{
					this.ExecuteUndoableAction(undoableAction);
					if (node.IsColumnIndex(iCol, 0))
					{
						this.HandleAlarmNotifableChanged(node.AlarmNotificationAction.Executable);
					}
				}
			}
		}

		private void OnDisplayOptionsChanged(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value)
		{
			if (null != this.AlarmClassObjectToModify)
			{
				IUndoableAction undoableAction = null;
				// Columns 1 to 5 map to font, background color, bitmap, transparency and
				// transparent color. Any other column, including 0, creates no action.
				switch (iCol)
				{
				case 1:
					undoableAction = new Actions.DisplayOptions.ChangeFontTreeTableNodeAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
					break;
				case 2:
					undoableAction = new Actions.DisplayOptions.ChangeBackgroundColorTreeTableNodeAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
					break;
				case 3:
					undoableAction = new Actions.DisplayOptions.ChangeBitmapTreeTableNodeAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
					break;
				case 4:
					undoableAction = new Actions.DisplayOptions.ChangeTransparentTreeTableNodeAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
					break;
				case 5:
					undoableAction = new Actions.DisplayOptions.ChangeTransparentColorTreeTableNodeAction(node, iRow, iCol, value, this, this._alarmClassObjectEditorModelListener);
					break;
				}
				if (null != undoableAction)
				{
					this.ExecuteUndoableAction(undoableAction);
				}
			}
		}

		private void OnAdditionalParameterStructureChanged(AdditionalParameterStructureTreeTableNode node, int iRow, int iCol, object value)
		{
			ICallNotifiable callNotifiable = this.SelectedAlarmNotifiable as ICallNotifiable;
			// Only column 3 of the parameter structure table is recorded. The action also receives
			// the selected notification row's index to know whose assignments change.
			if (null != this.AlarmClassObjectToModify && null != callNotifiable)
			{
				AlarmNotificationTreeTableNode[] selectedNodes = this.SelectedNodes;
				int index = selectedNodes[0].GetIndex(selectedNodes[0]);
				if (3 == iCol)
				{
					IUndoableAction action = new ChangeAdditionalParameterStructureTreeTableNodeAction(node, iRow, index, value, this, this._alarmClassObjectEditorModelListener);
					this.ExecuteUndoableAction(action);
				}
			}
		}

		/// <summary>
		/// Filled once in the static constructor and only read afterwards.
		/// </summary>
		private static Dictionary<Type, SubObject> s_MapIAlarmNotifiableToSubObject;

		private const string ATTRIBUTE_ADDITIONAL_PARAMETER_STRUCTURE = "AlarmManagerAdditionalData";

		private IAlarmClassObjectEditorModelListener _alarmClassObjectEditorModelListener;

		private AlarmNotificationTreeTableModel _alarmNotificationTreeTableModel;

		private DisplayOptionsTreeTableModel _displayOptionsTreeTableModel;

		private AdditionalParameterStructureTreeTableModel _additionalParameterStructureTreeTableModel;

		/// <summary>
		/// Row indices into the notification model's Sentinel children. They may point to empty
		/// rows and are null until a selection is first reported.
		/// </summary>
		private int[] _selectedNotificationActions;

		/// <summary>
		/// Notifiable kinds offered by the factory; every notification table model is built from
		/// them.
		/// </summary>
		private IAlarmNotifiable[] _possibleNotifiables;

		/// <summary>
		/// Set in the constructor and cleared by UnregisterEventHandler.
		/// </summary>
		private bool _bEventHandlerRegistered;

		/// <summary>
		/// One helper per controller. It is shared with each notification table model and supplies
		/// the function block instance input assistance.
		/// </summary>
		private InputAssistantHelper _inputAssistantHelper = new InputAssistantHelper();

		private IAlarmNotificationActionColumnLookup _alarmNotificationActionColumnLookup;
	}
}
