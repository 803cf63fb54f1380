/*
 * Supports updating a device node in two ways: it copies the node's identity onto an update
 * record, and it converts settings from the original device object to the node's new device
 * object. The conversion runs inside SetObject, which hands the meta object to ObjectMgr.SetObject
 * whether or not the conversion threw.
 */
using System;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;

internal class DeviceUpdateHelper
{
    internal static void SetNodeProperties(IDeviceUpdate deviceUpdate, IPSNode node)
    {
        deviceUpdate.SetNode(node);
        deviceUpdate.SetObjectGuid(node.ObjectGuid);
        deviceUpdate.SetObjectName(node.GetName(false));
    }

    internal static void UpdateDeviceParams(IDeviceUpdate deviceUpdate)
    {
        var sourceDeviceObj = deviceUpdate.OriginalDeviceObject;
        if (sourceDeviceObj == null)
        {
            return;
        }

        // Conversion needs an IDeviceObject5 that has a meta object; otherwise nothing is
        // converted and SetObject is never called.
        var targetDeviceObj = deviceUpdate.Node.GetObject(true) as IDeviceObject5;
        if (targetDeviceObj == null || targetDeviceObj.MetaObject == null)
        {
            return;
        }

        SetObject(deviceUpdate, targetDeviceObj.MetaObject, () =>
                {
                    // The IEC variable mapping and bus cycle task are converted before the
                    // parameters. The parent's original device object is passed to the parameter
                    // converter, or null when there is no parent update.
                    ConvertIecVarMapAndUpdateBusCycleTask(sourceDeviceObj, targetDeviceObj);
                    ParamConverter.Instance.ConvertParameter(deviceUpdate.ParentDeviceUpdate?.OriginalDeviceObject, 
                                                             sourceDeviceObj,
                                                             targetDeviceObj
                                                             , true);
                }
        );
    }
    
    internal static void SetObject(IDeviceUpdate deviceUpdate, IMetaObject metaObject, Action updateCallback)
    {
        bool setObjSuccess = false;
        try
        {
            // Any exception is logged and swallowed, so a failure shows up only in the flag passed
            // to ObjectMgr.
            updateCallback.Invoke();

            setObjSuccess = true;
        }
        catch (Exception e)
        {
            APEnvironment.LogWrapper.Error(nameof(DeviceUpdateHelper), e.Message, e);
        }
        finally
        {
            // This runs even after a failure, and setObjSuccess is true only if the callback
            // returned normally.
            ObjectMgr.SetObject(metaObject, setObjSuccess);
        }
    }

    internal static void ConvertIecVarMapAndUpdateBusCycleTask(IDeviceObject5 sourceDeviceObj,
                                                               IDeviceObject  targetDeviceObj)
    {
        IECVariableMappingConverter.Instance.Convert(sourceDeviceObj, targetDeviceObj);
        // If the target is not an IDeviceObject5, the cast yields null, and the bus cycle
        // converter receives that null.
        BusCycleTaskConverter.Instance.Convert(sourceDeviceObj, targetDeviceObj as IDeviceObject5);
    }

}
