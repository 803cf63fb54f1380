using System; // IDisposable
using System.Diagnostics;

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// A <code>using</code> block for compound editor actions.
	/// </summary>
	internal class CompoundAction : IDisposable
	{
		/// <summary>
		/// Creates a compound action environment.
		/// </summary>
		/// <param name="editor">The editor to affect.</param>
		public CompoundAction(ICNCSubEditor editor)
		{
			// The editor must not be null; the compound action begins immediately on construction.
			Trace.Assert(!ReferenceEquals(editor, null));
			m_editor = editor;
			m_editor.BeginCompoundAction();
		}

		/// <summary>
		/// Ends the compound action environment.
		/// </summary>
		public void Dispose()
		{
			m_editor.EndCompoundAction();
		}

		#region Private part

		private ICNCSubEditor m_editor;

		#endregion
	}
}
