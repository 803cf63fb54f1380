using System;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Controls
{
    /// <summary>
	/// Interface for special control object to select any object in device or POU tree.
	/// </summary>
	[ReleasedInterface()]
    public interface ISelectObjectControl
    {
        /// <summary>
		/// Path to selected object; object manager path in project, seperated by '.', is returned always.
		/// </summary>
		string ObjectPath { get; set; }

		/// <summary>
		/// Marks this control as incorrect
		/// </summary>
		/// <param name="message">Error message, will be displayed in a tool tip</param>
		void SetError(string message);
		
		/// <summary>
		/// AllowedObjectDelegate callback to check for all allowed objects.
		/// Default (if not specified): all objects shown are allowed.
		/// </summary>
		AllowedObjectDelegate AllowedObjectCallback { set; }

		/// <summary>
		/// The underlying control
		/// </summary>
		Control Control { get; }

		/// <summary>
		/// The <see cref="ObjectPath"/> has changed.
		/// </summary>
        event EventHandler TextChanged;
    }

    /// <summary>
	/// Interface for special control object to select any object in device or POU tree.
	/// </summary>
	[ReleasedInterface()]
    public interface ISelectObjectControl2 : ISelectObjectControl
    {
        /// <summary>
		/// Sets NameOnly property to control instance.
		/// If true: only object name is returned.
		/// </summary>
		bool NameOnly { get; set; }
		/// <summary>
		/// Sets ShowHiddenObjects property to control instance.
		/// If true: objects with hidden attribute are shown in dialog too.
		/// </summary>
		bool ShowHiddenObjects { get; set; }
    }
}
