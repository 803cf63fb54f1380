using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Redundancy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hadron
{
    /// <summary>
    /// Provides methods for updating the input/output redundancy area.
    /// </summary>
    public static class IORedundancyArea
    {
        /// <summary>
        /// Identifier of the starting IEC input address.
        /// </summary>
        private const string StartInputAddress = "%IB0";

        /// <summary>
        /// Identifier of the starting IEC output address.
        /// </summary>
        private const string StartOutputAddress = "%QB0";

        /// <summary>
        /// Updates the input/output redundancy area in the redundancy manager.
        /// </summary>
        /// <param name="projectHandle">The current project.</param>
        /// <param name="applicationGuid">The application guid.</param>
        /// <param name="redundancyObject">The redundancy object.</param>
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        public static void Update(int projectHandle, Guid applicationGuid, IRedundancyObject redundancyObject)
        {
            if (redundancyObject != null)
            {
                // Only the highest address per channel type is kept, because the area always
                // starts at byte 0 and just needs its end.
                var areas = new Dictionary<PELTELOR.ElreVia.DeviceObject.ChannelType, PELTELOR.ElreVia.Core.LanguageModel.IDirectVariable>();
                foreach (var id in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
                {
                    var obj = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, id);

                    // Check if the object is a device object.
                    if (obj != null && obj.Object is IDeviceObject)
                    {
                        var devObj = obj.Object as IDeviceObject;
                        if (devObj != null)
                        {
                            foreach (IConnector connector in devObj.Connectors)
                            {
                                foreach (IParameter param in connector.HostParameterSet)
                                {
                                    // The context is fetched again for each parameter. If there is
                                    // none, that parameter is skipped.
                                    var precompileContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationGuid);
                                    if (precompileContext != null)
                                    {
                                        var eInfo = precompileContext.GetExpressionInfo(applicationGuid, param.IoMapping.IecAddress);
                                        if (eInfo?.Expression is IAddressExpression addr)
                                        {
                                            IDirectVariable iecAddress = addr.DirectAddress;
                                            if (areas.ContainsKey(param.ChannelType))
                                            {
                                                // Addresses are compared by the end of the area
                                                // they need, so %IB20 replaces %IB8.
                                                if (GetSize(areas[param.ChannelType]) < GetSize(iecAddress))
                                                {
                                                    areas[param.ChannelType] = iecAddress;
                                                }
                                            }
                                            else
                                            {
                                                areas.Add(param.ChannelType, iecAddress);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Gets the indexes of the input/output redundant areas.
                var idxs = new List<int>();
                // Indexes are collected first, because removing entries while iterating would
                // shift the remaining positions.
                for (var idx = 0; idx < redundancyObject.RedundantAreas.Count; idx++)
                {
                    var redundantArea = redundancyObject.RedundantAreas[idx];
                    if (redundantArea.Start == StartInputAddress || redundantArea.Start == StartOutputAddress)
                    {
                        idxs.Add(idx);
                    }
                }

                // Delete the input/output redundant areas.
                for (var i = idxs.Count - 1; i >= 0; i--)
                {
                    var idx = idxs[i];
                    // Removal runs from the highest index down, so earlier indexes stay valid.
                    redundancyObject.RedundantAreas.RemoveAt(idx);
                }

                // Updates the input and output redundant areas.
                if (areas.ContainsKey(PELTELOR.ElreVia.DeviceObject.ChannelType.Input))
                {
                    var size = GetSize(areas[PELTELOR.ElreVia.DeviceObject.ChannelType.Input]);
                    // Any earlier %IB0 and %QB0 areas are removed first, so re-registering does
                    // not create duplicates.
                    redundancyObject.RegisterRedundantArea(StartInputAddress, size);
                }
                else
                {
                    // A zero-size area is still registered, so the memory check always finds an
                    // input entry.
                    redundancyObject.RegisterRedundantArea(StartInputAddress, 0);
                }

                if (areas.ContainsKey(PELTELOR.ElreVia.DeviceObject.ChannelType.Output))
                {
                    var size = GetSize(areas[PELTELOR.ElreVia.DeviceObject.ChannelType.Output]);
                    redundancyObject.RegisterRedundantArea(StartOutputAddress, size);
                }
                else
                {
                    redundancyObject.RegisterRedundantArea(StartOutputAddress, 0);
                }
            }
        }

        /// <summary>
        /// Gets the size of the directly derived variable.
        /// </summary>
        /// <param name="directVariable">A directly derived variable.</param>
        /// <returns>The size of the directly derived variable.</returns>
        private static long GetSize(IDirectVariable directVariable)
        {
            // A bit address takes its whole byte: %IX10.3 needs bytes 0 to 10.
            var size = 0;
            switch (directVariable.Size)
            {
                case PELTELOR.ElreVia.Core.LanguageModel.DirectVariableSize.Bit:
                    size = 1;
                    break;
                case PELTELOR.ElreVia.Core.LanguageModel.DirectVariableSize.Byte:
                    size = 1;
                    break;
                case PELTELOR.ElreVia.Core.LanguageModel.DirectVariableSize.Word:
                    size = 2;
                    break;
                case PELTELOR.ElreVia.Core.LanguageModel.DirectVariableSize.DWord:
                    size = 4;
                    break;
                case PELTELOR.ElreVia.Core.LanguageModel.DirectVariableSize.LWord:
                    size = 8;
                    break;
            }

            // Example: the highest address %QW10 gives 10 + 2 = 12 bytes, starting from %QB0.
            return directVariable.Components[0] + size;
        }
    }
}
