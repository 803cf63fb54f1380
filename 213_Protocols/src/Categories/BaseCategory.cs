/*
 * Supplies default device category members: Description falls back to Name, both icons are null
 * and the parent is Guid.Empty, while subclasses must supply Name and Category.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;


namespace Protocols.Categories {
  public abstract class BaseCategory : IDeviceCategory {
    protected BaseCategory() {}

    #region IDeviceCategory Members

    public virtual String Description => Name;

    public virtual Icon LargeIcon => null;

    public abstract String Name { get; }

    public abstract Int32 Category { get; }

    public virtual Guid ParentDeviceCategory => Guid.Empty;

    public virtual Icon SmallIcon => null;

    #endregion
  }
}
