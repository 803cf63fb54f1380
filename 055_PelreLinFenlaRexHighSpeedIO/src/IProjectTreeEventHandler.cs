/*
 * Handles a PSChangedEventArgs transaction-completed notification and returns a bool.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IProjectTreeEventHandler
    {
        bool OnPSTransactionCompleted(object sender, PSChangedEventArgs e);
    }
}
