/*
 * Declares a UI service with one call that shows a device repository wizard.
 */
using System.Windows;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    public interface IDeviceRepoUIService
    {
        void ShowDeviceRepoWizard();
    }
}
