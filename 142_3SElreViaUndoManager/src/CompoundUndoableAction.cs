using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UndoManager
{
	/// <summary>
	/// Internal class to represent compound undo action.
	/// </summary>
	class CompoundUndoableAction : IUndoableAction
	{
		#region Fields
		string _stDescription;
		LList<IUndoableAction> _undoableActionList = new LList<IUndoableAction>();
		#endregion

		#region Konstruktion
		/// <summary>
		/// Initializes a new instance of the <see cref="CompoundUndoableAction"/> class.
		/// </summary>
		/// <param name="stDescription">A description of the undo action.</param>
		internal CompoundUndoableAction(string stDescription)
		{
			_stDescription = stDescription;
		}
		#endregion

		#region IUndoableAction Members

		/// <summary>
		/// Gets description of the compound action.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return _stDescription; }
		}

		/// <summary>
		/// Performs the original undo.
		/// </summary>
		/// <remarks>This function will be invoked by the global compound object upon undo.</remarks>
		public object Undo()
		{
			object result = null;
			// Children are undone newest first, the reverse of the order they were recorded; the
			// result is the last one undone, the first child. An empty group returns null.
			for (int ii = _undoableActionList.Count - 1; ii >= 0; ii--)
			{
				IUndoableAction action = _undoableActionList[ii];
				result = action.Undo();
			}
			return result;
		}

		/// <summary>
		/// Performs the original redo.
		/// </summary>
		/// <remarks>This function will be invoked by the global compund object upon redo.</remarks>
		/// <returns>Returns an object (eg.: the handle of success) or null;</returns>
		public object Redo()
		{
			object result = null;
			// Children are redone in recorded order; the result is that of the last child, or null
			// when the group is empty.
			for (int ii = 0; ii < _undoableActionList.Count; ii++)
			{
				IUndoableAction action = _undoableActionList[ii];
				result = action.Redo();
			}
			return result;
		}

		/// <summary>
		/// Compound actions don't merge with others.
		/// </summary>
		/// <param name="action">A possible merging partner.</param>
		/// <returns>Returns false</returns>
		public bool Merge(IUndoableAction action)
		{
			return false;
		}
		#endregion

		#region Internals

		internal void AddAction(IUndoableAction action)
		{
			if (null == action)
				throw new ArgumentNullException("action");
			_undoableActionList.Add(action);
		}

		internal void RemoveLastAction()
		{
			if (_undoableActionList.Count == 0)
				throw new InvalidOperationException("No action available for removal.");

			// Removes only the newest child; an empty group throws.
			_undoableActionList.RemoveAt(_undoableActionList.Count - 1);
		}
		#endregion
	}
}
