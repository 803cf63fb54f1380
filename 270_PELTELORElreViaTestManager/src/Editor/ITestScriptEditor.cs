using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestManager.Editor
{
	/// <summary>
	/// Represents a test script editor, which can be manipulated remotely
	/// </summary>
    [ReleasedInterface()]
    public interface ITestScriptEditor
    {
		/// <summary>
		/// returns the currently selected elements as array
		/// </summary>
		ITestScriptSelectedElement[] GetSelectedElements();
		
		/// <summary>
		/// Indication whether the script tree of the test script editor has the focus
		/// </summary>
		bool IsFocusOnScriptTree { get; }
		
		/// <summary>
		/// Add an undo action to the container manager of the editor
		/// </summary>
		/// <param name="action">action to add</param>
		void AddUndoAction(IUndoableAction action);
    }
}
