using PELTELOR.ElreVia.Core.Options;
using System.Windows.Forms;

namespace CodeBaseUI.ControlUserStatus
{
    /// <summary>
    /// Delegate function to save control status
    /// </summary>
    /// <param name="control">The control to save the status of</param>
    /// <param name="name">The name of the value to save</param>
    /// <param name="value">The value to save</param>
    public delegate void SaveOptionCallback(Control control, string name, object value);

    /// <summary>
    /// Interface for UserStatus Handler
    /// </summary>
    public interface IControlUserStatusHandler
    {
        /// <summary>
        /// The control of this handler
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Delegate to save options
        /// </summary>
        SaveOptionCallback SaveControlStatus { get; set; }

        /// <summary>
        /// Restore the control status
        /// </summary>
        /// <param name="controlSubKey">The option substore for this control</param>
        void Restore(IOptionKey controlSubKey);
    }
}
