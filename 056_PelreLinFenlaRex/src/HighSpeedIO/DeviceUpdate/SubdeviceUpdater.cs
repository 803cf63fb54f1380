/*
 * Replaces devices in the project tree with a new device identification and carries mapping
 * parameters over from replaced subdevices to the new device. Update swaps the device through the
 * supplied converter, and the IDeviceUpdate overload also stores the resulting identification on
 * the update record. ConvertParams finds the target node, then runs UpdateMappingParams for each
 * wrapper in DDFWrapperList. UpdateMappingParams picks a source update record and hands it to
 * TryConvertParams, which copies each parameter by name through TryConvertParamValue and then
 * passes the target object back to the object manager.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.DeviceUpdate
{
    internal static class SubdeviceUpdater
    {
        /// <summary>
        /// Built on first access and reused afterwards; it holds a single wrapper made by the
        /// factory from a fixed name.
        /// </summary>
        private static List<IDDFWrapper> _ddfWrapperList;

        public static List<IDDFWrapper> DDFWrapperList
        {
            get
            {
                if (_ddfWrapperList == null)
                {
                    _ddfWrapperList = new List<IDDFWrapper> { APEnvironment.DDFWrapperFactory.Create("DIO_Counter_DDFWrapper") };
                }
                return _ddfWrapperList;
            }
        }

        /// <summary>
        /// Returns false without calling the converter when the GUID has no node or the node's
        /// object type is not a device object; otherwise the converter's result is passed through.
        /// </summary>
        internal static bool Update(IDeviceConverter deviceConverter, Guid targetGuid, IDeviceIdentification newDeviceId)
        {
            var node = APEnvironment.PSHelper.FindNode(targetGuid);
            if (node == null || !typeof(IDeviceObject).IsAssignableFrom(node.ObjectType)) return false;

            return deviceConverter.UpdateDevices(node.ProjectHandle, newDeviceId, targetGuid);
        }

        internal static bool Update(IDeviceConverter deviceConverter, IDeviceUpdate targetDeviceUpdate, IDeviceIdentification newDeviceId)
        {
            if (targetDeviceUpdate.Node == null) return false;

            if (deviceConverter.UpdateDevices(targetDeviceUpdate.Node.ProjectHandle, newDeviceId, targetDeviceUpdate.ObjectGuid))
            {
                // A null category falls back to Unknown, so the repository always receives a
                // category when it builds the identification stored on the record.
                var category = targetDeviceUpdate.Category ?? DeviceCategory.Unknown;
                targetDeviceUpdate.SetNewDeviceId(APEnvironment.DiaDeviceRepo.CreateUnknownDeviceId(newDeviceId, category));
                return true;
            }
            return false;
        }

        internal static void ConvertParams(Guid targetGuid, IDeviceIdentification targetDevId, List<IDeviceUpdate> totalSubdeviceUpdateList)
        {
            if (targetDevId == null) return;
            var targetNode = APEnvironment.PSHelper.FindNode(targetGuid);
            if (targetNode == null || !typeof(IDeviceObject).IsAssignableFrom(targetNode.ObjectType)) return;

            foreach (var ddfWrapper in DDFWrapperList)
            {
                UpdateMappingParams(targetNode, targetDevId, totalSubdeviceUpdateList, ddfWrapper);
            }
        }

        /// <summary>
        /// Reads the value from the replaced device's original object and writes it to the target
        /// parameter with the same name. Returns false if the read fails, the target has no
        /// parameter of that name, or the write fails.
        /// </summary>
        private static bool TryConvertParamValue(IDeviceUpdate fromDeviceUpdate, IDDFWrapperParameter sourceParam, IDDFWrapperParamList targetParamList, IDeviceObject targetDeviceObj)
        {
            var paramValue = string.Empty;
            if (sourceParam.GetValue(fromDeviceUpdate.OriginalDeviceObject, out paramValue))
            {
                var targetParam = targetParamList.GetParameter(sourceParam.Name);
                return targetParam != null ? targetParam.SetValue(targetDeviceObj, paramValue) : false;
            }
            return false;
        }

        private static bool TryConvertParams(IDeviceUpdate fromDeviceUpdate, IDDFWrapperParamList srcParamList, IDDFWrapperParamList targetParamList, IPSNode targetNode)
        {
            if (fromDeviceUpdate == null || srcParamList == null) return false;
            var targetDeviceObj = targetNode.GetObject(true) as IDeviceObject;
            if (targetDeviceObj == null) return false;

            // Becomes true once any single parameter is copied, so partial success still counts as
            // a change.
            var changed = false;
            try
            {
                foreach (var sourceParam in srcParamList.ParameterList)
                {
                    if (TryConvertParamValue(fromDeviceUpdate, sourceParam, targetParamList, targetDeviceObj))
                    {
                        changed = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception stops the loop and leaves the parameters already copied in place;
                // it is logged, not rethrown.
                APEnvironment.LogWrapper.Error(nameof(SubdeviceUpdater), ex.Message);
            }
            finally
            {
                // Runs even after an exception, so the object is always passed back to the object
                // manager together with whether anything changed.
                APEnvironment.ObjectMgr.SetObject(((IObject)targetDeviceObj).MetaObject, changed);
            }
            return changed;
        }

        private static bool UpdateMappingParams(IPSNode targetNode, IDeviceIdentification targetDevId, List<IDeviceUpdate> totalSubdeviceUpdateList, IDDFWrapper ddfWrapper)
        {
            // Wrappers that do not recognise the target device leave it untouched.
            if (!ddfWrapper.IsMatchedDevice(targetDevId)) return false;
            var targetParamList = ddfWrapper.GetParameterList(targetDevId);
            if (targetParamList == null) return false;
            var targetFuction = Utilities.GetLogicalFunctionType(targetDevId);

            foreach (var fromDeviceUpdate in totalSubdeviceUpdateList)
            {
                if (!ddfWrapper.IsMatchedDevice(fromDeviceUpdate.OldDeviceId)) continue;
                // Source records with the same logical function type as the target are skipped, so
                // only a change of function, for example a counter replaced by a timer, leads to
                // conversion.
                if (targetFuction == Utilities.GetLogicalFunctionType(fromDeviceUpdate.OldDeviceId)) continue;

                var srcParamList = ddfWrapper.GetParameterList(fromDeviceUpdate.OldDeviceId);
                // Returns on the first qualifying record, so later records are never tried, even
                // if this conversion copies nothing.
                return TryConvertParams(fromDeviceUpdate, srcParamList, targetParamList, targetNode);
            }
            return false;
        }
    }
}
