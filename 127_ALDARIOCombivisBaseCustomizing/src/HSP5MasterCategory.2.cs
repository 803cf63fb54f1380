/*
 * Defines the category for HSP5 masters. Its text, number and icon are fixed constants, and it
 * nests under the HSP5 device category by returning that category's GUID as its parent.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Utilities.Icons;

namespace ALDARIO.Combivis.Base.Customizing
{
    [TypeGuid("{EE9839F5-EF60-49C3-90F0-10F43302901C}")]
    class HSP5MasterCategory : IDeviceCategory
    {
        public int Category
        {
            get { return 10100004; }
        }

        public string Description
        {
            get { return "HSP5 Masters"; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return "HSP5 Master"; }
        }

        public Guid ParentDeviceCategory
        {
            // Reads the shared static field instead of keeping its own copy, so this parent link
            // follows any change to that GUID.
            get { return HSP5DeviceCategory.GUID_HSP5DeviceCategory; }
        }

        public Icon SmallIcon
        {
            get { return IconList.ALDARIO_HSP5; }
        }
    }
}
