/*
 * Sibling of the master category: HSP5 slaves sit under the same HSP5 parent GUID, with their own
 * category number and the shared HSP5 icon.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Utilities.Icons;
using System;
using System.Drawing;

namespace ALDARIO.Combivis.Base.Customizing
{
    [TypeGuid("{DC5AF9B9-148B-40E7-BEB5-13247CDC2E83}")]
    class Hsp5SlaveCategory : IDeviceCategory
    {
        public int Category => 10100003;
        public string Description => "HSP5 Slaves";
        public Icon LargeIcon => SmallIcon;
        public string Name => "HSP5 Slave";
        public Guid ParentDeviceCategory => APEnvironment.Hsp5DeviceCategoryTypeGuid;
        public Icon SmallIcon => IconList.ALDARIO_HSP5;
    }
}
