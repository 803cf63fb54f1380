/*
 * Base classes for undoable edits to test table elements, each holding the editor and a long
 * element position. ElementAction fixes Description to an empty string and refuses merges, leaving
 * Redo and Undo to subclasses, while ElementWithParentAction also records a parent position. The
 * add and insert bases hold either an element object or a position, and setting one through its
 * property clears the other.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
	internal abstract class ElementAction : IUndoableAction
	{
		protected TestTableEditor _editor;
		protected long _elementPos;

		public ElementAction(TestTableEditor editor, long nElementPosition)
		{
			_editor = editor;
			_elementPos = nElementPosition;
		}

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Returning false keeps every action a separate undo step.
		/// </summary>
		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		#endregion

		#region IUndoable Members

		public abstract object Redo();

		public abstract object Undo();

		#endregion
	}

	internal abstract class ElementWithParentAction : ElementAction
	{
		protected long _parentPos;

		public ElementWithParentAction(TestTableEditor editor, long nParentPosition, long nElementPosition)
			: base(editor, nElementPosition)
		{
			_parentPos = nParentPosition;
		}
	}

	internal abstract class AddElementAction : ElementWithParentAction
	{
		private ITestTableElement _element;

		public AddElementAction(TestTableEditor editor, long nParentPosition, ITestTableElement element)
			: base(editor, nParentPosition, 0)
		{
			// Going through the setter leaves the position at 0 until a subclass sets
			// ElementPosition, which in turn drops the element.
			Element = element;
		}

		protected long ElementPosition
		{
			get
			{
				return _elementPos;
			}
			set
			{
				_elementPos = value;
				_element = null;
			}
		}

		protected ITestTableElement Element
		{
			get
			{
				return _element;
			}
			set
			{
				_element = value;
				_elementPos = 0;
			}
		}
	}

	internal abstract class InsertElementAction : ElementAction
	{
		protected ITestTableElement _element;
		protected long _insertAtElementPos;

		public InsertElementAction(TestTableEditor editor, long nInsertAtElementPosition,
			ITestTableElement element)
			: base(editor, 0)
		{
			// Kept apart from _elementPos, which the Element setter on the next line resets to 0.
			_insertAtElementPos = nInsertAtElementPosition;
			Element = element;
		}

		protected long ElementPosition
		{
			get
			{
				return _elementPos;
			}
			set
			{
				_elementPos = value;
				_element = null;
			}
		}

		protected ITestTableElement Element
		{
			get
			{
				return _element;
			}
			set
			{
				_element = value;
				_elementPos = 0;
			}
		}
	}
}
