// Stand-in of the ObjectListView library (not served): a column showing one property (AspectName) of the row objects.
using System.Drawing;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class OLVColumn : ColumnHeader
    {
        /// <summary>Name of the property of the row object (dotted path allowed) the column shows.</summary>
        public string AspectName { get; set; }

        public Rectangle? CellPadding { get; set; }

        /// <summary>The value the column shows for a row object (null if the property is missing).</summary>
        public object GetValue(object rowObject)
        {
            object value = rowObject;
            if (string.IsNullOrEmpty(AspectName))
                return null;
            foreach (string part in AspectName.Split('.'))
            {
                if (value == null)
                    return null;
                var property = value.GetType().GetProperty(part);
                if (property == null)
                    return null;
                value = property.GetValue(value, null);
            }
            return value;
        }

        public string GetStringValue(object rowObject)
        {
            object value = GetValue(rowObject);
            return value == null ? string.Empty : value.ToString();
        }
    }
}
