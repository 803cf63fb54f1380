// Missing vendor code (CodeBaseUI.Grid), written for this build from its callers (014's device data grid); not the vendor's
// own file. Compiled into 014_CodeBaseUI.
using System;
using System.Data;

namespace CodeBaseUI.Grid
{
    /// <summary>A column of the device data grid's table: one bound property of the device binding.</summary>
    public class DeviceDataColumn : DataColumn
    {
        /// <summary>The type of the bound property (the column's data type is text, or the enum).</summary>
        public Type PropertyType { get; set; }

        public string HeaderText { get; set; }

        /// <summary>The parameter id the property is bound to; null for a list entry's property.</summary>
        public long? ParameterId { get; set; }

        /// <summary>The offset of the property's position id; -1 when it has none.</summary>
        public int PositionId { get; set; }

        /// <summary>The most lines a list property takes; 0 for no limit.</summary>
        public int MaximumElements { get; set; }
    }
}
