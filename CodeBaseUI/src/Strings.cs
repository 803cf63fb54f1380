// Missing vendor code (namespace CodeBaseUI: the part's texts), written for this build from its callers (014's control
// handlers, device data grid and its error texts; the placeholders are where the callers format the texts); not the
// vendor's own file. Compiled into 014_CodeBaseUI.
namespace CodeBaseUI
{
    internal static class Strings
    {
        /// <summary>Shown beside a control whose value could not be verified.</summary>
        public static string HandleControl_InvalidValue => "Invalid value.";

        /// <summary>{0}: the column; {1}: why.</summary>
        public static string DeviceDataGrid_CannotInsertEmptyValues => "Empty values cannot be inserted in the column \"{0}\". {1}";

        /// <summary>{0}: the value; {1}: the column; {2}: why.</summary>
        public static string DeviceDataGrid_CannotBeInserted => "\"{0}\" cannot be inserted in the column \"{1}\". {2}";

        public static string DeviceDataGrid_DataTypeDoesNotMatch => "The data type does not match.";

        /// <summary>{0}: the column; {1}: the data type.</summary>
        public static string DeviceDataGrid_DataTypeEmptyValues => "The column \"{0}\" takes no empty value (data type {1}).";

        /// <summary>{0}: the value; {1}: the data type.</summary>
        public static string DeviceDataGrid_DataType => "\"{0}\" is no value of the data type {1}.";

        public static string DeviceDataGrid_WantToRemoveDevice => "Do you want to remove the selected rows?";

        /// <summary>{0}: the most lines; {1}: the column.</summary>
        public static string MultilineTextBoxCell_MaximumElementsError => "The column \"{1}\" takes at most {0} lines.";
    }
}
