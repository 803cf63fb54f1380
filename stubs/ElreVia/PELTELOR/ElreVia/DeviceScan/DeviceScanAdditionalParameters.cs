// Stand-in of the host (IDE core) type DeviceScanAdditionalParameters: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>A value of a scanned device shown in a column of the scan dialog (its column, name, data type, text, and the factory that made it).</summary>
    public class DeviceScanAdditionalParameters
    {
        public int nColumnIndex;

        /// <summary>The position of the value among the device's values.</summary>
        public int nIndex;

        public string stColumnName;

        /// <summary>How the column's text is aligned.</summary>
        public HorizontalAlignment alignment;

        /// <summary>Whether the user may edit the value in the dialog.</summary>
        public bool bEditable;

        /// <summary>Whether the column is hidden.</summary>
        public bool bHidden;

        /// <summary>The id of the device parameter the value is read from and written to (0: none).</summary>
        public long lParameterID;

        /// <summary>The length of the value in bytes.</summary>
        public ushort wLen;

        /// <summary>The data type of the value (the host's type code, e.g. 16 for a text).</summary>
        public ushort wType;

        /// <summary>The editor of the column (null: the dialog's text box).</summary>
        public ITreeTableViewEditor editor;

        public IDeviceScannerFactory factory;

        public string stValue;
    }
}
