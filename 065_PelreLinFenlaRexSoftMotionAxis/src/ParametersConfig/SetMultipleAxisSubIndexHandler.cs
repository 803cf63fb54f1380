/*
 * Handles the "SetMultipleAxisSubindex" configuration operation. It takes an optional `conn_id`
 * from the operation's first parameter set, finds the multiple-axis drive object, and visits its
 * sub-objects of type 68 that have a project node. For each one, `UpdateModuleSDOSubIndex` walks a
 * numbered run of structured SDO parameters on the chosen connector. It sets the subindex of every
 * customized index to the node index plus one, then stores the modified object.
 */
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.SoftMotionAxis.W3ParametersConfig;
using Utility = PelreLin.FenlaRex.AXDeviceConfig.Implementation.Utility;

namespace PelreLin.FenlaRex.SoftMotionAxis.ParametersConfig
{
    [TypeGuid("{A6A8BA05-93D7-4B58-A8DC-1305EF629EE7}")]
    class SetMultipleAxisSubIndexHandler : IDeviceConfigHandler
    {
        public string OperationType => "SetMultipleAxisSubindex";

        /// <summary>
        /// `Validate` adds nothing to `result`, so this operation never reports validation
        /// problems.
        /// </summary>
        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
            
        }
        private void UpdateSubIndex(int projectHandle, IDeviceObject deviceObject, int connectorId)
        {
            // The sub-objects visited are those of the multiple-axis drive object found from
            // `deviceObject`, not those of `deviceObject` itself.
            IDeviceObject controlUnit = ConfigHelper.GetMultipleAxisDriveObject(deviceObject);
            foreach (var guid in ((IObject)controlUnit).MetaObject.SubObjectGuids)
            {
                var obj2 = APEnvironment.DeviceObjectHelper.GetDeviceObject(guid);
                // Sub-objects that cannot be resolved, or whose type is not 68, are skipped.
                if (obj2 == null || obj2.DeviceIdentification.Type != 68)
                    continue;

                var node = APEnvironment.PSHelper.FindNode(guid, projectHandle);
                if (node == null)
                    continue;

                // The project node's index decides the subindex written for that module.
                UpdateModuleSDOSubIndex(projectHandle, obj2, connectorId, node.Index);

            }
        }

        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            if (deviceObject == null) return;
            // Only the first parameter set is read; an operation with none does nothing.
            var paramSet = op.ParamSetList.FirstOrDefault();
            if (paramSet != null)
            {
                int connectorId = 0;
                // Without `conn_id` the connector id stays 0; the value is parsed with the
                // invariant culture.
                if (paramSet.ContainsParam("conn_id"))
                {
                    connectorId = Convert.ToInt32(paramSet.GetValue("conn_id"), CultureInfo.InvariantCulture);
                }
                UpdateSubIndex(projectHandle, deviceObject, connectorId);
            } 
        }

        public static void UpdateModuleSDOSubIndex(int projectHandle, IDeviceObject deviceObject, int connectorId, int nodeIndex)
        {
            // The changes are made on the object returned for modification, and that same object
            // is stored in the `finally` block.
            IDeviceObject deviceObject1 = ConfigHelper.GetDeviceObject2Modify(projectHandle, deviceObject.MetaObject.ObjectGuid);
            var connector = APEnvironment.DeviceObjectHelper.GetConnector(deviceObject1, connectorId);

            try
            {
                // A connector without the first structured parameter id is left unchanged.
                if (!connector.HostParameterSet.Contains(1627394048))
                    return;

                int sDOCount = 0;
                var converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                var converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                if (connector.HostParameterSet.Contains(1627389952))
                {
                    // If the count parameter is missing or does not parse, `sDOCount` stays 0 and
                    // the loop does not run.
                    int.TryParse((connector.HostParameterSet.GetParameter(1627389952) as IDataElement).Value, out sDOCount);
                }
                var parameterFilter = APEnvironment.CoEParametersModelFilterFactory.GetCoEParametersModel(deviceObject);
                for (int i = 0; i < sDOCount; i++)
                {
                    // The parameter ids are consecutive from 1627394048, so a count of 3 visits
                    // that id plus 0, 1 and 2.
                    var structParamId = (uint)(1627394048 + i);
                    //add sdo subIndex check
                    var pPar = connector.HostParameterSet.GetParameter(structParamId);
                    if (pPar == null) continue;
                    var indexValue = (pPar as IDataElement).SubElements["Index"].Value;
                    var subindexValue = (pPar as IDataElement).SubElements["Subindex"].Value;
                    Utility.TryConvertToUInt32(converterFromIEC, indexValue, out var index);
                    Utility.TryConvertToUInt16(converterFromIEC, subindexValue, out var sSubindex);
                    // For example, a node index of 0 gives a required subindex of 1. Only entries
                    // whose index is customized and whose subindex differs are rewritten, in
                    // hexadecimal IEC form.
                    var intSubIndex = nodeIndex + 1;
                    if (parameterFilter.ParameterIndexIsCustomized(index) && sSubindex != intSubIndex)
                    {
                        (pPar as IDataElement).SubElements["Subindex"].Value =
                            converterToIEC.GetInteger(intSubIndex, TypeClass.LInt);
                    }
                }
            }
            finally
            {
                // The `finally` block stores the object even after the early return for a missing
                // parameter, or if the loop throws.
                APEnvironment.ObjectMgr.SetObject(deviceObject1.MetaObject, true, null); // store project
            }
        }
    }
}
