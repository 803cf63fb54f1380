// Missing code of part 265 (the older monitoring test driver; not shipped with it), written for this build with only
// the members its callers use.
namespace PELTELOR.ElreVia.TMMonitoring
{
    /// <summary>Texts of the connector table and the device state page.</summary>
    internal static class Strings
    {
        internal static string ColumnConnectorId
        {
            get { return "Connector ID"; }
        }

        internal static string ColumnConnectorRole
        {
            get { return "Connector role"; }
        }

        internal static string ColumnConnectorInterface
        {
            get { return "Interface"; }
        }

        internal static string Err_DeviceNotFound
        {
            get { return "The device was not found in the project."; }
        }
    }
}
