using System.Windows.Forms;

namespace CodeBaseUI.OnlineMode
{
    /// <summary>   An IOnlineControlHandler interface. </summary>
    public interface IOnlineControlHandler
    {
        /// <summary>   Gets the control. </summary>
        /// <value> The control. </value>
        Control Control { get; }

        /// <summary> Updates the Control online mode. </summary>
        /// <param name="isOnline"> True if device is online. </param>
        void UpdateOnlineMode(bool isOnline);
    }
}
