/*
 * Defines the category for HSP5 slaves. It sits under the same HSP5 parent as the master category
 * and differs from it only in category number, name, description and TypeGuid.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Base.Customizing
{
    [TypeGuid("{DC5AF9B9-148B-40E7-BEB5-13247CDC2E83}")]
    class HSP5SlaveCategory : IDeviceCategory
    {
        public int Category
        {
            get { return 10100003; }
        }

        public string Description
        {
            get { return "HSP5 Slaves"; }
        }

        public Icon LargeIcon
        {
            // Returns SmallIcon, so the large and small icons are the same IconList image.
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return "HSP5 Slave"; }
        }

        public Guid ParentDeviceCategory
        {
            get { return HSP5DeviceCategory.GUID_HSP5DeviceCategory; }
        }

        public Icon SmallIcon
        {
            get { return IconList.ALDARIO_HSP5; }
        }
    }
}
