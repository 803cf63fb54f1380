using System.Diagnostics;
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UndoManager
{
	/// <summary>
	/// Internal Undo-manager implementation 
	/// </summary>
	/// <remarks>This class offers standard Undo Manager functionality.</remarks>
	[TypeGuid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}")]
	public class UndoManager : IUndoManager5
	{
		#region Fields
		/// <summary>
		/// the stack of undo actions
		/// </summary>
		LStack<IUndoableAction> _undoActionStack = new LStack<IUndoableAction>();
		/// <summary>
		/// stack of actions that can be redone
		/// </summary>
		LStack<IUndoableAction> _redoActionStack = new LStack<IUndoableAction>();

		/// <summary>
		/// the save point
		/// </summary>
		IUndoableAction _savePoint = null;

		/// <summary>
		/// counter for nested actions
		/// </summary>
		int _nOpenCompoundActions = 0;
		/// <summary>
		/// current compound action
		/// </summary>
		CompoundUndoableAction _compoundAction = null;
		/// <summary>
		/// true if in undo
		/// </summary>
		bool _bInUndo = false;
		/// <summary>
		/// true if in redo
		/// </summary>
		bool _bInRedo = false;
		/// <summary>
		/// true if ocurring a call OnAfterEndCompoundAction
		/// </summary>
		bool _bInOnAfterEndCompoundAction = false;
		/// <summary>
		/// True if undo manager is recording
		/// </summary>
		bool _bRecording = true;
		#endregion

		#region IUndoManager Members

		/// <summary>
		/// <see cref="IUndoManager5.Recording" />
		/// </summary>
		public bool Recording
		{
			get { return _bRecording; }
			set { _bRecording = value; }
		}

		/// <summary>
		/// <see cref="IUndoManager5.Clear" />
		/// </summary>
		public void Clear()
		{
			_undoActionStack.Clear();
			_redoActionStack.Clear();
			_savePoint = null;
			if (null != _compoundAction)
				_compoundAction = new CompoundUndoableAction(_compoundAction.Description);
		}

		// undo

		/// <summary>
		/// <see cref="IUndoManager5.CanUndo" />
		/// </summary>
		public bool CanUndo
		{
			get { return _undoActionStack.Count > 0; }
		}

		/// <summary>
		/// <see cref="IUndoManager5.NextUndoAction" />
		/// </summary>
		public string NextUndoAction
		{
			get
			{
				if (_undoActionStack.Count > 0)
				{
					IUndoableAction action = (IUndoableAction)_undoActionStack.Peek();
					return action.Description;
				}

				return null;
			}
		}

		// redo

		/// <summary>
		/// <see cref="IUndoManager5.CanRedo" />
		/// </summary>
		public bool CanRedo
		{
			get { return _redoActionStack.Count > 0; }
		}

		/// <summary>
		/// <see cref="IUndoManager5.NextRedoAction" />
		/// </summary>
		public string NextRedoAction
		{
			get
			{
				if (_redoActionStack.Count > 0)
				{
					IUndoableAction action = (IUndoableAction)_redoActionStack.Peek();
					return action.Description;
				}

				return null;
			}
		}

		/// <summary>
		/// <see cref="IUndoManager5.UndoActions" />
		/// </summary>
		public string[] UndoActions
		{
			get
			{
				return Array.ConvertAll(_undoActionStack.ToArray(), action => action.Description);
			}
		}

		/// <summary>
		/// <see cref="IUndoManager5.RedoActions" />
		/// </summary>
		public string[] RedoActions
		{
			get
			{
				return Array.ConvertAll(_redoActionStack.ToArray(), action => action.Description);
			}
		}

		/// <summary>
		/// <see cref="IUndoManager5.Undo" />
		/// </summary>
		public object Undo()
		{
			if (_bInUndo ||
				_bInRedo)
				return null;

			try
			{
				// Set before any check, so an action's undo, or a listener, that calls AddAction
				// or the compound methods is ignored rather than recorded.
				_bInUndo = true;

				// Undo is refused while a compound action is open, because the open group has not
				// yet been pushed onto the undo stack.
				if (null != _compoundAction)
					throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");

				if (_undoActionStack.Count == 0)
					throw new InvalidOperationException("No action available for undo.");

				// check undo with extended interface
				IUndoableAction2 undo0 = _undoActionStack.Peek() as IUndoableAction2;
				// An IUndoableAction2 can veto the undo; the stacks then stay unchanged and null
				// is returned.
				if (undo0 != null
				    && undo0.CheckUndo() == false)
				{
					return null;
				}

				// get action
				IUndoableAction obj = _undoActionStack.Pop();
				// The action moves to the redo stack before its Undo runs, so if Undo throws, the
				// action is already on the redo side and is not put back.
				_redoActionStack.Push(obj);

				// notify
				OnBeforeActionUndo(new UndoEventArgs(obj, null));

				// execute undo
				object result = obj.Undo();
				// Cleared before the after-notification, so listeners of ActionUndone may record
				// new actions; the finally block covers the exception path.
				_bInUndo = false;

				// notify
				OnActionUndone(new UndoEventArgs(obj, result));

				return result;
			}
			finally
			{
				_bInUndo = false;
			}
		}

		/// <summary>
		/// <see cref="IUndoManager5.Redo" />
		/// </summary>
		public object Redo()
		{
			if (_bInUndo ||
				_bInRedo)
				return null;

			try
			{
				// Mirrors Undo: while this is set, adding, removing, save points and compound
				// calls are all ignored.
				_bInRedo = true;

				if (null != _compoundAction)
					throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");

				if (_redoActionStack.Count == 0)
					throw new InvalidOperationException("No action available for redo.");

				// check redo with extended interface
				IUndoableAction2 undo0 = _redoActionStack.Peek() as IUndoableAction2;
				// An IUndoableAction2 can veto the redo; both stacks then stay as they were.
				if (undo0 != null
				    && undo0.CheckRedo() == false)
				{
					return null;
				}

				// get action
				IUndoableAction obj = _redoActionStack.Pop();
				// The action returns to the undo stack before its Redo runs, so it stays there
				// even if Redo throws.
				_undoActionStack.Push(obj);

				// notify OnBeforeActionRedo
				OnBeforeActionRedo(new UndoEventArgs(obj, null));

				// execute redo
				object result = obj.Redo();
				// Cleared before ActionRedone is raised, so listeners can record new actions.
				_bInRedo = false;

				// notify
				OnActionRedone(new UndoEventArgs(obj, result));

				return result;
			}
			finally
			{
				_bInRedo = false;
			}
		}

		// compound actions

		/// <summary>
		/// <see cref="IUndoManager5.BeginCompoundAction" />
		/// </summary>
		public void BeginCompoundAction(string stDescription)
		{
			// ignore if undo or redo is in progress
			if (_bInUndo ||
				_bInRedo || !_bRecording)
				return;

			// Only the outermost Begin creates the group and raises the event; nested Begins only
			// count up, and their descriptions are dropped. Example: Begin("A"), Begin("B") gives
			// one step named "A" with a count of 2.
			if (_nOpenCompoundActions == 0)
			{
				Debug.Assert(null == _compoundAction);

				_compoundAction = new CompoundUndoableAction(stDescription);
				OnBeforeBeginCompoundAction(EventArgs.Empty);
			}

			_nOpenCompoundActions++;
		}

		/// <summary>
		/// <see cref="IUndoManager5.EndCompoundAction" />
		/// </summary>
		public void EndCompoundAction()
		{
			// ignore if undo or redo is in progress
			if (_bInUndo ||
				_bInRedo || !_bRecording)
				return;

			Debug.Assert(_nOpenCompoundActions >= 0);

			// An End with no matching Begin throws, unless undo, redo or non-recording makes it
			// return early.
			if (_nOpenCompoundActions == 0)
				throw new InvalidOperationException("Unbalanced BeginCompoundAction()/EndCompoundAction().");

			Debug.Assert(null != _compoundAction);

			// Only the outermost End pushes the group, as one undo step, even when it holds no
			// child actions.
			if (_nOpenCompoundActions == 1)
			{
				try
				{
					IUndoableAction compoundAction = _compoundAction;
					// Pushing the group clears the redo stack and raises ActionPerformed before
					// AfterEndCompoundAction.
					InternalAddAction(compoundAction);
					OnAfterEndCompoundAction(EventArgs.Empty);
				}
				finally
				{
					// Reset even if a listener throws, so a failing handler cannot leave the
					// manager stuck inside a group; AfterEndCompoundAction2 is raised on both
					// paths.
					_compoundAction = null;
					_nOpenCompoundActions = 0;
					OnAfterEndCompoundAction2(EventArgs.Empty);
				}
			}
			else
			{
				_nOpenCompoundActions--;
			}
		}

		/// <summary>
		/// <see cref="IUndoManager5.InCompoundAction" />
		/// </summary>
		public bool InCompoundAction
		{
			// Reports false while AfterEndCompoundAction handlers run, although the count is still
			// 1 at that point.
			get { return _nOpenCompoundActions > 0 && !_bInOnAfterEndCompoundAction; }
		}

		/// <summary>
		/// <see cref="IUndoManager5.InUndo" />
		/// </summary>
		public bool InUndo
		{
			get { return _bInUndo; }
		}

		/// <summary>
		/// <see cref="IUndoManager5.InRedo" />
		/// </summary>
		public bool InRedo
		{
			get { return _bInRedo; }
		}

		/// <summary>
		/// Adds the new action to the undo stack. This function should be invoked by undoable commands when performed, not 
		/// from within the undoableCommand's OnAction()/UnAction()! The action is pushed onto 
		/// a stack. Subsequent AddActions increase the stack size. By invoking the <see cref="Undo"/>() and 
		/// <see cref="Redo"/>() each individual action in the stack can be undone and redone.
		/// </summary>
		/// <param name="action">an instance of an action</param>
		/// <exception cref="System.ArgumentNullException">action null</exception>
		/// <remarks>This function will be ignored if undo or redo is in progress.<p/>
		/// If the new action is the same 
		/// kind of action as the last action performed the new action is merged with the adjacent action. The 
		/// <see cref="IUndoableAction.Merge"/>() function is invoked to determine whether merging should take place.
		/// <p/>Actions added within a compound action (see <see cref="BeginCompoundAction"/>() and 
		/// <see cref="EndCompoundAction"/>()) will be added to the 'child' list of the compound action.</remarks>
		public void AddAction(IUndoableAction action)
		{
			// Null is rejected before the recording checks, so it throws even while undo or redo
			// is running.
			if (null == action)
				throw new ArgumentNullException("action");

			// ignore if undo or redo is in progress
			if (_bInUndo ||
				_bInRedo || !_bRecording)
				return;

			// Inside a group the action becomes a child and is never merged; merging happens only
			// between top-level stack entries.
			if (null != _compoundAction)
			{
				_compoundAction.AddAction(action);
				return;
			}

			IUndoableAction lastAction = LastAction;
			// When the top action absorbs the new one through Merge, nothing is pushed, the redo
			// stack is kept and no ActionPerformed is raised.
			if (null == lastAction ||
				!lastAction.Merge(action))
			{
				InternalAddAction(action);
			}
		}

		/// <summary>
		/// <see cref="IUndoManager5.RemoveLastAction" />
		/// </summary>
		public void RemoveLastAction()
		{
			// ignore if undo or redo is in progress
			if (_bInUndo ||
				_bInRedo || !_bRecording)
				return;

			// Inside a group this removes the group's last child, not an entry on the undo stack.
			if (null != _compoundAction)
			{
				_compoundAction.RemoveLastAction();
				return;
			}

			if (_undoActionStack.Count == 0)
				throw new InvalidOperationException("No action available for removal.");

			// The removed action is discarded; the redo stack is not touched.
			_undoActionStack.Pop();
		}

		/// <summary>
		/// <see cref="IUndoManager5.SetSavePoint" />
		/// </summary>
		public void SetSavePoint()
		{
			// ignore if undo or redo is in progress
			if (_bInUndo ||
				_bInRedo || !_bRecording)
				return;

			// The save point is the action on top of the stack, compared by reference; null means
			// the state with an empty undo stack.
			if (_undoActionStack.Count > 0)
			{
				_savePoint = (IUndoableAction)_undoActionStack.Peek();
			}
			else
			{
				_savePoint = null;
			}
		}

		/// <summary>
		/// <see cref="IUndoManager5.Dirty" />
		/// </summary>
		public bool Dirty
		{
			get
			{
				if (_undoActionStack.Count > 0)
				{
					// Clean only when the same action instance is on top as at the last save. Undo
					// then redo back to that action makes it clean again; a merge into the top
					// action does not change this result.
					return !((IUndoableAction)_undoActionStack.Peek() == _savePoint);
				}
				else
				{
					// With an empty stack the state is clean only when the save was also taken
					// with an empty stack.
					return !(null == _savePoint);
				}
			}
		}

		/// <summary>
		/// Internal add action
		/// </summary>
		/// <param name="action">the new action</param>
		void InternalAddAction(IUndoableAction action)
		{
			Debug.Assert(null != action);

			// A new action makes the redo history invalid, so it is discarded before the push.
			_redoActionStack.Clear();
			_undoActionStack.Push(action);

			// notify
			OnActionPerformed(new UndoEventArgs(action, null));
		}

		/// <summary>
		/// Gets the last action.
		/// </summary>
		/// <value>The last action.</value>
		IUndoableAction LastAction
		{
			get
			{
				// The open group counts as the last action; its Merge always returns false.
				if (null != _compoundAction)
					return _compoundAction;

				if (_undoActionStack.Count > 0)
					return (IUndoableAction)_undoActionStack.Peek();

				return null;
			}
		}
		#endregion

		#region IUndoManager2 Members

		/// <summary>
		/// Called when undo action is performed.
		/// </summary>
		/// <param name="e">An <see cref="T:PELTELOR.ElreVia.Core.Objects.UndoEventArgs"/> that contains the event data.</param>
		protected virtual void OnActionPerformed(UndoEventArgs e)
		{
			if (_ehActionPerformed != null)
				_ehActionPerformed.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Called when undo action is undone.
		/// </summary>
		/// <param name="e">An <see cref="T:PELTELOR.ElreVia.Core.Objects.UndoEventArgs"/> that contains the event data.</param>
		protected virtual void OnActionUndone(UndoEventArgs e)
		{
			if (_ehActionUndone != null)
				_ehActionUndone.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Called when undo action is redone.
		/// </summary>
		/// <param name="e">An <see cref="T:PELTELOR.ElreVia.Core.Objects.UndoEventArgs"/> that contains the event data.</param>
		protected virtual void OnActionRedone(UndoEventArgs e)
		{
			if (_ehActionRedone != null)
				_ehActionRedone.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Called before undo action is performed.
		/// </summary>
		/// <param name="e">An <see cref="T:PELTELOR.ElreVia.Core.Objects.UndoEventArgs"/> that contains the event data.</param>
		protected virtual void OnBeforeActionUndo(UndoEventArgs e)
		{
			if (_ehBeforeActionUndo != null)
				_ehBeforeActionUndo.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Called before original action is redone.
		/// </summary>
		/// <param name="e">An <see cref="T:PELTELOR.ElreVia.Core.Objects.UndoEventArgs"/> that contains the event data.</param>
		protected virtual void OnBeforeActionRedo(UndoEventArgs e)
		{
			if (_ehBeforeActionRedo != null)
				_ehBeforeActionRedo.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Called before the instance of compound undo (=packing undo) is created
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnBeforeBeginCompoundAction(EventArgs e)
		{
			if (_ehBeforeBeginCompoundAction != null)
				_ehBeforeBeginCompoundAction.Invoke(new object[] { this, e });
		}

		/// <summary>
		/// Called after compound undo is completed
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnAfterEndCompoundAction(EventArgs e)
		{
			// The previous flag value is restored afterwards, so nested calls of this method keep
			// the correct state.
			bool bInOnAfterEndCompoundAction = _bInOnAfterEndCompoundAction;

			try
			{
				_bInOnAfterEndCompoundAction = true;

				if (_ehAfterEndCompoundAction != null)
					_ehAfterEndCompoundAction.Invoke(new object[] { this, e });
			}
			finally
			{
				_bInOnAfterEndCompoundAction = bInOnAfterEndCompoundAction;
			}
		}

		/// <summary>
		/// Called after compound undo is completed.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnAfterEndCompoundAction2(EventArgs e)
		{
			if (_ehAfterEndCompoundAction2 != null)
				_ehAfterEndCompoundAction2.Invoke(new object[] { this, e });
		}

		#endregion

		#region IUndoManager3 Members

		/// <summary>
		/// <see cref="IUndoManager5.ActionPerformed" />
		/// </summary>
		public event UndoEventHandler ActionPerformed
		{
			// CombineUnique keeps a handler from being added twice.
			add { _ehActionPerformed = WeakMulticastDelegate.CombineUnique(_ehActionPerformed, value); }
			remove { _ehActionPerformed = WeakMulticastDelegate.Remove(_ehActionPerformed, value); }
		}

		/// <summary>
		/// <see cref="IUndoManager5.ActionUndone" />
		/// </summary>
		public event UndoEventHandler ActionUndone
		{
			add { _ehActionUndone = WeakMulticastDelegate.CombineUnique(_ehActionUndone, value); }
			remove { _ehActionUndone = WeakMulticastDelegate.Remove(_ehActionUndone, value); }
		}

		/// <summary>
		/// <see cref="IUndoManager5.ActionRedone" />
		/// </summary>
		public event UndoEventHandler ActionRedone
		{
			add { _ehActionRedone = WeakMulticastDelegate.CombineUnique(_ehActionRedone, value); }
			remove { _ehActionRedone = WeakMulticastDelegate.Remove(_ehActionRedone, value); }
		}

		/// <summary>
		/// <see cref="IUndoManager5.BeforeActionUndo" />
		/// </summary>
		public event UndoEventHandler BeforeActionUndo
		{
			add { _ehBeforeActionUndo = WeakMulticastDelegate.CombineUnique(_ehBeforeActionUndo, value); }
			remove { _ehBeforeActionUndo = WeakMulticastDelegate.Remove(_ehBeforeActionUndo, value); }
		}

		/// <summary>
		/// <see cref="IUndoManager5.BeforeActionRedo" />
		/// </summary>
		public event UndoEventHandler BeforeActionRedo
		{
			add { _ehBeforeActionRedo = WeakMulticastDelegate.CombineUnique(_ehBeforeActionRedo, value); }
			remove { _ehBeforeActionRedo = WeakMulticastDelegate.Remove(_ehBeforeActionRedo, value); }
		}

		/// <summary>
		/// <see cref="IUndoManager5.BeforeBeginCompoundAction" />
		/// </summary>
		public event EventHandler BeforeBeginCompoundAction
		{
			add { _ehBeforeBeginCompoundAction = WeakMulticastDelegate.CombineUnique(_ehBeforeBeginCompoundAction, value); }
			remove { _ehBeforeBeginCompoundAction = WeakMulticastDelegate.Remove(_ehBeforeBeginCompoundAction, value); }
		}

		/// <summary>
		/// <see cref="IUndoManager5.AfterEndCompoundAction" />
		/// </summary>
		public event EventHandler AfterEndCompoundAction
		{
			add { _ehAfterEndCompoundAction = WeakMulticastDelegate.CombineUnique(_ehAfterEndCompoundAction, value); }
			remove { _ehAfterEndCompoundAction = WeakMulticastDelegate.Remove(_ehAfterEndCompoundAction, value); }
		}

		/// <summary>
		/// <see cref="IUndoManager5.AfterEndCompoundAction2" />
		/// </summary>
		public event EventHandler AfterEndCompoundAction2
		{
			add { _ehAfterEndCompoundAction2 = WeakMulticastDelegate.CombineUnique(_ehAfterEndCompoundAction2, value); }
			remove { _ehAfterEndCompoundAction2 = WeakMulticastDelegate.Remove(_ehAfterEndCompoundAction2, value); }
		}
		#endregion

		#region Events
		/// <summary>
		/// our event handlers
		/// </summary>
		WeakMulticastDelegate
			_ehActionPerformed,
			_ehActionUndone,
			_ehActionRedone,
			_ehBeforeBeginCompoundAction,
			_ehAfterEndCompoundAction,
			_ehAfterEndCompoundAction2,
			_ehBeforeActionUndo,
			_ehBeforeActionRedo;

		#endregion
	}
}
