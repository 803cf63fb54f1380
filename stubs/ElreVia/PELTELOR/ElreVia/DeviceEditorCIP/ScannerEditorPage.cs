// Stand-in of the host (IDE core) type ScannerEditorPage of the CIP device editor: a plain replacement so the parts compile and run; not the real host.
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The page of an EtherNet/IP scanner's connector: its requested packet interval (ms), written to the connector's
    /// host parameter <see cref="PARAMETER_RPI"/> when the page is saved.
    /// </summary>
    public class ScannerEditorPage : UserControl
    {
        public const long PARAMETER_RPI = 0x7A10;

        readonly NumericUpDown _rpi = new NumericUpDown { Minimum = 1, Maximum = 10000, Value = 10, Dock = DockStyle.Top };

        public ScannerEditorPage(IConnectorEditorFrame connectorEditorFrame, int nConnectorId)
        {
            ConnectorEditorFrame = connectorEditorFrame;
            ConnectorId = nConnectorId;
            Controls.Add(_rpi);
        }

        public IConnectorEditorFrame ConnectorEditorFrame { get; }

        public int ConnectorId { get; }

        /// <summary>The requested packet interval in ms.</summary>
        public int RequestedPacketInterval
        {
            get { return (int)_rpi.Value; }
            set { _rpi.Value = value; }
        }

        /// <summary>Writes the interval to the connector (when it has the parameter).</summary>
        public void Save(bool bCommit)
        {
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
            IParameter parameter = connector?.HostParameterSet.GetParameter(PARAMETER_RPI);
            if (parameter != null)
                parameter.Value = RequestedPacketInterval.ToString(CultureInfo.InvariantCulture);
        }
    }
}
