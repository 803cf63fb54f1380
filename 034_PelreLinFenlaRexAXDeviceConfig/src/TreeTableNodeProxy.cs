/*
 * Builds a DeviceParameter from a node of a parameter tree table by reading the node's public
 * properties through reflection. The selected node's data element supplies the IO provider. A
 * connector provider gives both the connector id and the device object; otherwise the provider is
 * taken as the device object itself. The method then climbs parent nodes until it reaches one
 * whose IsParameter is true. Along the way it collects the identifiers of the nodes below that one
 * as the component path, and it takes the parameter id from that node.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Reflection;

    internal class TreeTableNodeProxy : ITreeTableNodeProxy, IReflectionProxy
    {
        public IDeviceParameter GetParameter(ITreeTableNode modelNode)
        {
            IDeviceObject devObj = null;
            int connectorId = -1;
            long paramId = -1;
            string[] compPath;
            IDataElement paramDataElem = null;

            if (modelNode == null)
            {
                return null;
            }

            paramDataElem = ReflectionUtility.GetProperty(
                "DataElement", 
                modelNode,
                BindingFlags.Public | BindingFlags.Instance) 
                as IDataElement;

            var ioProvider = ReflectionUtility.GetProperty(
                "IoProvider",
                paramDataElem, 
                BindingFlags.Public | BindingFlags.Instance) 
                as IIoProvider2;
            // When the provider is neither a connector nor a device object, devObj stays null and
            // connectorId stays -1.
            if (ioProvider is IConnector)
            {
                connectorId = (ioProvider as IConnector).ConnectorId;
                devObj = (ioProvider as IConnector).GetDeviceObject();
            }
            else
            {
                devObj = ioProvider as IDeviceObject;
            }

            ITreeTableNode node = modelNode;
            bool isParamNode = false;
            isParamNode = (bool)ReflectionUtility.GetProperty(
                "IsParameter",
                node, 
                BindingFlags.Public | BindingFlags.Instance);
            List<string> compPathList = new List<string>();
            while (!isParamNode)
            {
                var nodeDataElem = ReflectionUtility.GetProperty(
                    "DataElement", 
                    node,
                    BindingFlags.Public | BindingFlags.Instance
                    ) 
                    as IDataElement;

                // Inserting at the front orders the path from just below the parameter node down
                // to the selected node. For a selected node C under B under parameter P, the path
                // is [B, C].
                compPathList.Insert(0, nodeDataElem.Identifier);

                node = node.Parent;
                if (node == null)
                {
                    break;
                }

                isParamNode = (bool)ReflectionUtility.GetProperty(
                    "IsParameter", 
                    node,
                    BindingFlags.Public | BindingFlags.Instance);
            }

            // A selected node that is itself a parameter gives an empty path.
            compPath = compPathList.ToArray();

            // Reaching the root without finding a parameter node yields null.
            if (node == null)
            {
                return null;
            }

            paramId = (long)ReflectionUtility.GetProperty(
                "ParameterId",
                node,
                BindingFlags.Public | BindingFlags.Instance);

            return new DeviceParameter(devObj
                , connectorId
                , paramId
                , compPath
                , paramDataElem);
        }
    }
}
