/*
 * Built-in high-speed IO configuration that watches project-structure transactions and reloads the
 * SSI encoder function when an encoder axis device is newly added under that encoder.
 * OnPSTransactionCompleted collects added, non-pasted device nodes and finds the first SSI
 * function in LogicalFunctionList. That function must be enabled and must have a device object.
 * The code then checks whether any added node is an encoder-axis device in the primary project
 * whose parent is that device object. Only then is the encoder's configuration reloaded and true
 * returned; every other path returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.HighSpeedIO.AX3.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using System.Reflection;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class HighSpeedIoCfg : HighSpeedIoCfgBase
    {
        #region Constants
        private const int BUILTIN_IO_CONNECTOR_ID = 1;
        private const int BUILTIN_IO_PARAM_ID = 1;
        #endregion


        #region Constructors
        /// <summary>
        /// Passes -1 and BUILTIN_IO_PARAM_ID to the base as they stand; the connector id is only
        /// exposed through ConnectorId.
        /// </summary>
        public HighSpeedIoCfg(IDeviceObject hsioDevObj)
            : base(hsioDevObj, -1, BUILTIN_IO_PARAM_ID)
        {
        }
        #endregion
        #region Properties
        public long ParameterId
        {
            get { return BUILTIN_IO_PARAM_ID; }
        }

        public int ConnectorId
        {
            get { return BUILTIN_IO_CONNECTOR_ID; }
        }
        #endregion

        #region Methods
        public override bool OnPSTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            var addedNodes = GetAddedDeviceNodes(e);

            // Checked first, so a transaction without added devices exits before any function
            // lookup.
            if (!addedNodes.Any()) return false;

            ILogicalFunction ssiEncoder;
            if (!TryGetSsiEncoder(LogicalFunctionList, out ssiEncoder))
            {
                return false;
            }

            if (!ssiEncoder.Enabled)
            {
                return false;
            }

            // A missing device object leaves no guid to compare the parents of added nodes
            // against, so nothing is reloaded.
            var ssiDevObj = GetDeviceObject(ssiEncoder.FunctionIdentifier, false);
            if (ssiDevObj == null)
            {
                return false;
            }

            // The reload goes through IConfigurableComponent.LoadConfigData on the encoder
            // function itself.
            if (IsEncoderAxisAdded(addedNodes, ssiDevObj.MetaObject.ObjectGuid))
            {
                (ssiEncoder as IConfigurableComponent).LoadConfigData();
                return true;
            }
            return false;
        }

        private static bool TryGetSsiEncoder(IEnumerable<ILogicalFunction> logicalFunctionList, out ILogicalFunction ssiEncoder)
        {
            ssiEncoder = null;
            // A null or empty list yields false with ssiEncoder left null; otherwise only the
            // first SSI function is used, even if there are several.
            if (logicalFunctionList == null || !logicalFunctionList.Any())
            {
                return false;
            }

            var encoders = logicalFunctionList.Where(func => func.FunctionType == LogicalFunctionType.SSI);
            ssiEncoder = encoders.FirstOrDefault();

            return ssiEncoder != null;
        }

        /// <summary>
        /// Check whether an added device node is an encoder axis under the target device and is in primary project
        /// </summary>
        /// <param name="addedNodes">the added device nodes</param>
        /// <param name="targetDevGuid">target device guid</param>
        /// <returns>true if it contains the encoder axis device node</returns>
        private static bool IsEncoderAxisAdded(IList<IPSNode> addedNodes, Guid targetDevGuid)
        {
            if (addedNodes == null || !addedNodes.Any())
            {
                return false;
            }

            // FirstOrDefault(...) != null acts as Any: the result is true as soon as one node
            // passes every check.
            return addedNodes.FirstOrDefault(node =>
            {
                // Null nodes and nodes from any project other than the primary one are skipped.
                if( node == null || !IsPrimaryProject(node.ProjectHandle))
                {
                    return false;
                }
                if (node.ParentNode == null || node.ParentNode.ObjectGuid != targetDevGuid)
                {
                    return false;
                }

                // Only objects implementing IDeviceObject5 can be matched against the encoder-axis
                // entry of EditorConfigData.
                var deviceObject = node.GetObject(false) as IDeviceObject5;
                return deviceObject != null
                && EditorConfigData.Instance.IsMatchedDevice(deviceObject, "HSIO_ENCODER_AXIS");
            }) != null;
        }

        private static bool IsPrimaryProject(int projectHandle)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;

            // With no primary project open, no handle matches.
            return project != null && project.Handle == projectHandle;
        }
        /// <summary>
        /// Gets the nodes have been added to target configuration.
        /// </summary>
        /// <param name="e">event argument contains the changes have been done</param>
        /// <returns>a list of nodes</returns>
        private List<IPSNode> GetAddedDeviceNodes(PSChangedEventArgs e)
        {
            // change?.AffectedNode keeps a null change from throwing here; such entries are then
            // dropped by the null check below.
            var changes = e.Changes.Select(change => new { change, affectedNode = change?.AffectedNode });

            // Keeps Add actions on device-typed nodes whose PastedObject is null, so pasted
            // devices do not count as added.
            var addedDevNodes = changes.Where(a => a.affectedNode != null
                                                     && a.change.Action == PSChangeAction.Add
                                                     && typeof(IDeviceObject).IsAssignableFrom(a.affectedNode.ObjectType)
                                                     && (a.change as IPSAdd).PastedObject == null
                                                     ).Select(a => a.affectedNode);

            // Materialized to a List so the caller can test it and pass it on without running the
            // query again.
            return addedDevNodes.ToList();
        }
        #endregion
    }
}
