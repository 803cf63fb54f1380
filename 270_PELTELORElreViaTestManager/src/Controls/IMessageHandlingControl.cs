using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.MessageService;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Controls
{
    /// <summary>
    /// Represents the overall message service handling interface
    /// </summary>
	[ReleasedInterface()]
    public interface IMessageHandlingControl
    {
        /// <summary>
        /// Expected messages pattern
        /// </summary>
		IMessagePatterns ExpectedMessages { get; set; }

		/// <summary>
		/// Unknown message handling mode if messages that does not fit the pattern are received.
		/// </summary>
		UnknownMessageHandling UnknownMessageHandling { get; set; }

		/// <summary>
		/// Underlying control object
		/// </summary>
		Control Control { get; }

		/// <summary>
		/// Set an error message to the control for expected messages
		/// </summary>
		/// <param name="stError">error message</param>
		void SetErrorForExpectedMessages(string stError);

		/// <summary>
		/// Set an error message to the control for other messages
		/// </summary>
		/// <param name="stError">error message</param>
		void SetErrorForOtherMessages(string stError);

        /// <summary>
        /// Executes the 'Edit Delete' operation
        /// </summary>
        void ExecuteEditDelete();
    }
}
