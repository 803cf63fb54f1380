using System;

namespace CodeBaseUI.Grid
{
    /// <summary>
    /// A property will be displayed read-only in the DeviceDataGrid.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyPropertyAttribute : Attribute
    {
    }
}
