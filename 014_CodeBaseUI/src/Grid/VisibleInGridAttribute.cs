using System;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// A property will be displayed in the DeviceDataGrid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VisibleInGridAttribute : Attribute
    {
    }
}
