/*
 * Builds a connector's parameter list name from its device object's GUID, with dashes turned into
 * underscores, plus the connector id.
 */
using PELTELOR.ElreVia.DeviceObject;

using NetExtensions;

namespace CodeBase.Helper
{
    public static class ConnectorHelper
    {
        public static string GetParameterListFullName(IConnector connector)
        {
            var parameterList = GetParameterListName(connector);
            // The name appears twice: for a name N the result is "GVL_N.N".
            return $"GVL_{parameterList}.{parameterList}";
        }

        public static string GetParameterListName(IConnector connector)
        {
            connector.RequireArgNotNull(nameof(connector));

            var id = connector.GetDeviceObject().MetaObject.ObjectGuid.ToString().Replace('-', '_');
            return $"IO_{id}_HPS_{connector.ConnectorId}";
        }
    }
}
