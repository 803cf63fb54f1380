// Missing code of part 058, written for this build from its callers: the WPF configuration page that a device editor
// page of the Modbus editor hosts.
namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public interface IConfigPage
    {
        /// <summary>Reads the page's values from the device again.</summary>
        void Reload();

        /// <summary>Online, the page's settings can't be changed.</summary>
        void SetOnlineStatus(bool isOnline);
    }
}
