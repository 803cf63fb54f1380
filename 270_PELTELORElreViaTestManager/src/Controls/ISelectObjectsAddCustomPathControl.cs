using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Controls
{
	/// <summary>
	/// Interface for control objects, which make it possible to select objects from the tree, or to add custom objects to the list
	/// </summary>
	[ReleasedInterface()]
    public interface ISelectObjectsAddCustomPathControl
	{
		/// <summary>
		/// Path to selected objects, object manager path in project, separated by '|', is returned always.
		/// </summary>
		string[] ObjectPaths { get; set; }

		/// <summary>
		/// Sets the string with which the objects label is ending
		/// </summary>
		string ObjectsLabel { get; set; }
		
		/// <summary>
		/// Marks this control as incorrect
		/// </summary>
		/// <param name="message">Error message, will be displayed in a tool tip</param>
		void SetError(string message);

		/// <summary>
		/// returns the selecting control that can be used as dialog
		/// </summary>
		Control Control { get; }
	}
}
