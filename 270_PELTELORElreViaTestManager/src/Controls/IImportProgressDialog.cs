using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Controls
{
	/// <summary>
	/// Interface for the import progress dialog.
	/// This interface provides functions to set import progress states.
	/// </summary>
	[ReleasedInterface()]
	public interface IImportProgressDialog
	{
		/// <summary>
		/// Conversion callback function.
		/// </summary>
		/// <seealso cref="RepositoryConversionCallback"/>
		void ConversionCallback(ConversionMessageSeverity severity, string stMessage);
		
		/// <summary>
		/// Stops the progress dialog.
		/// </summary>
		void Finish();
	}
}
