/*
 * Supplies IDeviceCategory defaults so a subclass only has to give Name and Category: Description
 * falls back to Name, both icons are null and the parent GUID is Guid.Empty.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using System.Drawing;

namespace Hadron.Categories
{
    public abstract class BaseCategory : IDeviceCategory
    {
        public abstract string Name { get; }
        public abstract int Category { get; }

        public virtual string Description => Name;
        public virtual Icon LargeIcon => null;
        public virtual Guid ParentDeviceCategory => Guid.Empty;
        public virtual Icon SmallIcon => null;
    }
}
