/*
 * After a slave device is updated, rebuilds extended object-dictionary data for each connector of
 * the original device object that held object-dictionary custom items. It first collects those
 * connector IDs, then gets the updated node's object with GetObject(true). For each connector it
 * loads the object dictionary and either updates or clears the extended info. Finally it stores
 * the object back through SetObject, flagged as changed only when the loop finished without an
 * exception.
 */
namespace PelreLin.FenlaRex.CoEParameterEditor.DeviceUpdate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.CoEParameterEditor.CoEODManager;
    using PelreLin.FenlaRex.CommonUtilities;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.Devices.Interface;

    [TypeGuidAttribute("{3B2872BE-EA79-4060-BCAA-5B4142F3FE25}")]
    public class CoEDeviceUpdater : IDeviceUpdater
    {
        public DeviceCategory Category => DeviceCategory.SlaveDevice;
        public void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate.NewDeviceId == null || deviceUpdate.OriginalDeviceObject == null)
            {
                return;
            }
            List<int> connectorIdList = new List<int>();
            foreach (IConnector connector in ((IDeviceObject)deviceUpdate.OriginalDeviceObject).Connectors)
            {
                // Only connectors that have at least one custom item with the object-dictionary
                // item element are revisited.
                if (((ICustomItemList2)connector.CustomItems).FindCustomItems(Constants.XML_ELEMENT_ODITEM_OBJ).Length != 0)
                {
                    connectorIdList.Add(connector.ConnectorId);
                }
            }
            if (!connectorIdList.Any())
            {
                return;
            }

            IDeviceObject devObj = null;
            var isChanged = false;
            try
            {
                devObj = deviceUpdate.Node.GetObject(true) as IDeviceObject;
                if (devObj == null || devObj.MetaObject == null)
                {
                    return;
                }
                
                foreach (var connectorId in connectorIdList)
                {
                    var odManager = new ODManager();
                    var extendedOD = new ExtendedObjectInfo(odManager, devObj, connectorId);
                    // A failed load, or a root category with no subcategories, clears the extended
                    // info for that connector instead of updating it.
                    if (odManager.Load(devObj, connectorId) && odManager.RootCategory.SubCategories.Count > 0)
                    {
                        extendedOD.Update();
                    }
                    else
                    {
                        extendedOD.Clear();
                    }
                }

                isChanged = true;
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; isChanged then stays false, so SetObject
                // below is called with false.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
            finally
            {
                // This runs after success, an exception or an early return alike, whenever devObj
                // was obtained.
                if (devObj != null)
                {
                    APEnvironment.ObjectMgr.SetObject(devObj.MetaObject, isChanged);
                }
            }
        }
    }
}
