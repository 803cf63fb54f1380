/*
 * Keeps an undo stack and a redo stack of editor configuration actions, in step with the native
 * undo manager of the primary project. Actions that share an ActionId and lie together at the top
 * of a stack form one group, handled as a unit. A successful execution pushes onto the undo stack
 * and empties the redo stack. Undo moves the top group to the redo stack and Redo moves it back.
 * CanUndo and CanRedo refuse while an operation runs or any application is logged in. A failed
 * redo wipes all history; a failed undo drops the rest of the group and the redo stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.Core.Services.Undo
{
    [TypeGuid("{59C170AC-CC12-4B96-8F59-92D1B7439EE7}")]
    public class UndoRedoManager : IConfigUndoManager
    {
        /// <summary>
        /// Plain fields raised and lowered around each operation; Clear resets only _isInExecute.
        /// </summary>
        protected bool _isInExecute;
        protected bool _isInUndo;
        protected bool _isInRedo;

        protected Stack<IEditorConfigAction> _undoStack;
        protected Stack<IEditorConfigAction> _redoStack;

        /// <summary>
        /// Static, so one counter is shared by all manager instances.
        /// </summary>
        private static uint _nextID;
        /// <summary>
        /// Never returns 0. On the very first call _nextID is 0, so 0 is skipped, 1 is returned and
        /// _nextID becomes 2. The same skip applies after the counter wraps past uint.MaxValue.
        /// </summary>
        public static uint _GenerateActionId()
        {
            uint actionId = _nextID++;
            if (actionId == 0)
            {
                actionId = _nextID++;
            }
            return actionId;
        }

        #region IUndoRedoManager Members

        public uint GenerateActionId()
        {
            return UndoRedoManager._GenerateActionId();
        }

        public bool IsInExecute
        {
            get
            {
                return _isInExecute;
            }
        }

        public bool IsInUndo
        {
            get
            {
                return _isInUndo;
            }
        }

        public bool IsInRedo
        {
            get
            {
                return _isInRedo;
            }
        }

        public event UndoRedoEventHandler BeforeUndo;
        public event UndoRedoEventHandler AfterUndo;
        public event UndoRedoEventHandler BeforeRedo;
        public event UndoRedoEventHandler AfterRedo;

        #endregion

        public UndoRedoManager()
        {
            _undoStack = new Stack<IEditorConfigAction>();
            _redoStack = new Stack<IEditorConfigAction>();
        }

        /// <summary>
        /// Each action's Cleanup runs before the stacks are emptied. The native undo manager is
        /// cleared as well, but only when a primary project is open.
        /// </summary>
        public virtual void Clear()
        {
            this._isInExecute = false;
            this.ClearUndoStack();
            this.ClearRedoStack();
            IUndoManager5 undoMgr = UndoRedoManager.NativeUndoManager;
            if (undoMgr != null)
            {
                undoMgr.Clear();
            }
        }

        protected void ClearUndoStack()
        {
            foreach (IEditorConfigAction editorConfigAction in this._undoStack)
            {
                editorConfigAction.Cleanup();
            }
            this._undoStack.Clear();
        }

        protected void ClearRedoStack()
        {
            foreach (IEditorConfigAction editorConfigAction in this._redoStack)
            {
                editorConfigAction.Cleanup();
            }
            this._redoStack.Clear();
        }

        public virtual bool CanUndo()
        {
            // The logged-in check runs first and queries the online manager on every call.
            if (IsAnyApplicationLoggedIn() || this.IsInExecute)
            {
                return false;
            }
            return _undoStack.Count > 0;
        }

        public virtual bool CanRedo()
        {
            if (IsAnyApplicationLoggedIn() || this.IsInExecute)
            {
                return false;
            }
            return _redoStack.Count > 0;
        }

        public virtual void AddAction(IEditorConfigAction configAction)
        {
            // An action that reports it cannot execute is dropped without a message and never
            // reaches either stack.
            if (configAction.CanExecute())
            {
                _isInExecute = true;
                ExecuteAction(configAction);
                _isInExecute = false;
            }
        }

        public virtual void AddCompoundAction(IEditorConfigAction configAction)
        {
            if (configAction.CanExecute())
            {
                bool success = false;
                // The native compound action is named by the ActionId, so native edits recorded
                // while Execute runs are grouped under this action. Without a primary project
                // NativeUndoManager is null, and the resulting exception is reported by the catch
                // below with success left false.
                try
                {
                    // CanUndo and CanRedo return false while _isInExecute is set; the catch below
                    // resets it if an exception escapes.
                    _isInExecute = true;
                    // begin compound action (nested actions are appended to this action)
                    NativeUndoManager.BeginCompoundAction(configAction.ActionId.ToString());

                    // execute compound action
                    success = this.ExecuteAction(configAction);

                    // close native compound action
                    if (NativeUndoManager.InCompoundAction)
                    {
                        // It may already be closed, because ExecuteAction ends an open compound
                        // action itself when execution fails.
                        NativeUndoManager.EndCompoundAction();
                    }
                    _isInExecute = false;
                }
                catch (Exception ex)
                {
                    _isInExecute = false;
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }

                // remove the native add action from the undo manager's stack
                if (!success)
                {
                    // Only the top undo entry is checked: it is removed from the native manager
                    // and popped if it is native and carries this ActionId.
                    RemoveLastNativeAction(configAction.ActionId, true);
                }
            }
        }

        /// <summary>
        /// Exceptions from Execute are reported and count as failure. On failure, the finally block
        /// closes any open native compound action and lets the action roll itself back. It then
        /// undoes and pops every top entry with the same ActionId, such as nested actions pushed
        /// while Execute ran.
        /// </summary>
        protected bool ExecuteAction(IEditorConfigAction configAction)
        {
            bool success = false;
            try
            {
                success = configAction.Execute();
                if (success)
                {
                    this.AddAction2(configAction);
                    UndoRedoManager.DeviceMgr.SetDirty();
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            finally
            {
                if (!success)
                {
                    // close native compound action
                    if (NativeUndoManager.InCompoundAction)
                    {
                        NativeUndoManager.EndCompoundAction();
                    }

                    configAction.Rollback();
                    RollbackLastAction(configAction.ActionId);
                }
            }
            if (success)
            {
                // A new successful edit invalidates the redo history, so it is discarded, with
                // Cleanup called on each entry.
                this.ClearRedoStack();
            }
            return success;
        }

        protected void AddAction2(IEditorConfigAction configAction)
        {
            this._undoStack.Push(configAction);
        }

        /// <summary>
        /// Example: with ids 7, 7, 3 from the top, a call for 7 undoes and pops both 7 entries and
        /// stops at 3; an empty stack or a different top id does nothing.
        /// </summary>
        protected void RollbackLastAction(uint groupActionId)
        {
            while (this._undoStack.Count > 0 && this._undoStack.Peek().ActionId == groupActionId)
            {
                this._undoStack.Pop().Undo();
            }
        }

        /// <summary>
        /// Like RollbackLastAction but pops without undoing; with isToSync, native entries are also
        /// removed from the native undo manager.
        /// </summary>
        protected void RemoveLastAction(uint groupActionId, bool isToSync)
        {
            while (_undoStack.Count > 0 && this._undoStack.Peek().ActionId == groupActionId)
            {
                IEditorConfigAction action = this._undoStack.Pop();  // remove the action from the stack
                if (isToSync && IsNativeAction(action))
                {
                    ((INativeConfigAction)action).Remove();  // remove the native add action from the undo manager's stack
                }
            }
        }

        /// <summary>
        /// Only the top entry is inspected. A match is always removed natively, while isToSync
        /// decides whether it also leaves this stack.
        /// </summary>
        protected void RemoveLastNativeAction(uint groupActionId, bool isToSync)
        {
            if (this._undoStack.Count > 0)
            {
                IEditorConfigAction lastAction = this._undoStack.Peek();
                if (lastAction.ActionId == groupActionId && IsNativeAction(lastAction))
                {
                    ((INativeConfigAction)lastAction).Remove();  // remove the native add action from the undo manager's stack
                    if (isToSync) // remove the action from the stack
                    {
                        this._undoStack.Pop();
                    }
                }
            }
        }

        public virtual void Undo()
        {
            if (this._undoStack.Count > 0)
            {
                this._isInUndo = true;
                this._isInExecute = true;
                // The group is chosen by the ActionId currently on top of the undo stack.
                this.UndoActions(this._undoStack.Peek().ActionId);
                this._isInExecute = false;
                this._isInUndo = false;
                APEnvironment.DeviceMgr.SetDirty();
            }
        }

        /// <summary>
        /// Entries are collected most recent first and undone in that order, each pushed onto the
        /// redo stack before its Undo. Example: executing A then B with one id leaves B over A.
        /// Undo handles B, then A, leaving A on top of the redo stack, so Redo replays A, then B.
        /// </summary>
        protected virtual void UndoActions(uint groupActionId)
        {
            bool exceptionOccurred = false;
            List<IEditorConfigAction> actions = new List<IEditorConfigAction>();
            while (this._undoStack.Count > 0 && this._undoStack.Peek().ActionId == groupActionId)
            {
                actions.Add(this._undoStack.Pop());
            }
            if (BeforeUndo != null)
            {
                BeforeUndo(this, new UndoRedoEventArgs(actions));
            }
            foreach (var action in actions)
            {
                if (!this.UndoAction(action))
                {
                    exceptionOccurred = true; // ignore exceptions here
                }
            }
            if (AfterUndo != null)
            {
                AfterUndo(this, new UndoRedoEventArgs(actions));
            }
            // The loop above drained every matching entry, so a matching top entry here must have
            // been pushed while the group was being undone. Such entries, and the whole redo
            // stack, are discarded without undoing them.
            if (exceptionOccurred || (this._undoStack.Count > 0 && this._undoStack.Peek().ActionId == groupActionId)) // means that there where exceptions during undo or some action throw as second time exception
            {
                this.RemoveLastAction(groupActionId, false);  // an exception has occured during undo and so some adding action could not be performed
                this.ClearRedoStack();
            }
        }

        protected bool UndoAction(IEditorConfigAction configAction)
        {
            // The push happens before Undo, so a failing action still lands on the redo stack and
            // is cleared by UndoActions; errors from native actions are not shown to the user.
            try
            {
                _redoStack.Push(configAction);
                configAction.Undo();
            }
            catch (Exception ex)
            {
                if (!IsNativeAction(configAction))
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
                return false;
            }
            return true;
        }

        public virtual void Redo()
        {
            if (this._redoStack.Count > 0)
            {
                this._isInRedo = true;
                this._isInExecute = true;
                this.RedoActions(this._redoStack.Peek().ActionId);
                this._isInExecute = false;
                this._isInRedo = false;
                APEnvironment.DeviceMgr.SetDirty();
            }
        }

        protected virtual void RedoActions(uint groupActionId)
        {
            bool exceptionOccurred = false;
            List<IEditorConfigAction> actions = new List<IEditorConfigAction>();
            while (this._redoStack.Count > 0 && this._redoStack.Peek().ActionId == groupActionId)
            {
                actions.Add(this._redoStack.Pop());
            }
            if (BeforeRedo != null)
            {
                BeforeRedo(this, new UndoRedoEventArgs(actions));
            }
            foreach (var action in actions)
            {
                if (!this.RedoAction(action))
                {
                    exceptionOccurred = true; // a redo action is invalid/obsolete after the undo. So the approach is here to clear
                }                             // the redo stack and the undo stack.
            }
            if (AfterRedo != null)
            {
                AfterRedo(this, new UndoRedoEventArgs(actions));
            }
            // Clear also empties the native undo manager, and it runs only after AfterRedo has
            // been raised.
            if (exceptionOccurred)
            {
                this.Clear();
            }
        }

        protected bool RedoAction(IEditorConfigAction configAction)
        {
            try
            {
                // The action goes back onto the undo stack before Redo, so it stays there even if
                // Redo fails, until the following Clear.
                this._undoStack.Push(configAction);
                configAction.Redo();
                if (IsNativeAction(configAction))
                {
                    // Read after Redo, which may have pushed further entries; if nothing was
                    // pushed, this is configAction itself.
                    INativeConfigAction topUndoActionOnStack = this._undoStack.Peek() as INativeConfigAction;
                    if (((INativeConfigAction)configAction).IsInvalid) // e.g. the object could not be created due to a parent object missing
                    {
                        return false;
                    }
                    else if (topUndoActionOnStack != null && topUndoActionOnStack != configAction && topUndoActionOnStack.IsInvalid) // e.g. the insert command is on the top of the stack
                    {                                              // (because the redo of removing a variable creates additional insert commands e.g. the overriden initial value)
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                if (!IsNativeAction(configAction))
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null when no project is primary, or when the returned undo manager does not implement
        /// IUndoManager5.
        /// </summary>
        protected static IUndoManager5 NativeUndoManager // this build: the face of the program's undo manager (142) that has what is used here
        {
            get
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    return null;
                }
                return APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle) as IUndoManager5;
            }
        }

        protected bool IsNativeAction(IEditorConfigAction configAction)
        {
            return configAction is INativeConfigAction;
        }

        protected static IDiaDeviceManager DeviceMgr
        {
            get
            {
                return APEnvironment.DeviceMgr;
            }
        }

        protected IOnlineManager13 OnlineMgr
        {
            get
            {
                return SystemInstances.OnlineMgr as IOnlineManager13;
            }
        }

        protected bool IsAnyApplicationLoggedIn()
        {
            var loggedInApplications = this.OnlineMgr.GetLoggedInApplications(false);
            // A null or empty result counts as no application logged in.
            if (loggedInApplications != null && loggedInApplications.Any())
            {
                return true;
            }
            return false;
        }
    }
}
