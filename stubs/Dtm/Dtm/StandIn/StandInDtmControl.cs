// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System.Windows.Forms;
using System.Xml;

namespace Dtm.StandIn
{
    /// <summary>The user interface of a stand-in DTM: a table of its parameters (name, value); an edited value goes into the DTM.</summary>
    public class StandInDtmControl : UserControl
    {
        readonly StandInDtm _dtm;
        readonly DataGridView _grid = new DataGridView();

        public StandInDtmControl(StandInDtm dtm)
        {
            _dtm = dtm;
            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.Columns.Add("Name", "Name");
            _grid.Columns.Add("Value", "Value");
            _grid.Columns[0].ReadOnly = true;
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(dtm.GetParameters("FDT"));
            foreach (XmlNode node in doc.GetElementsByTagName("Parameter"))
                _grid.Rows.Add(((XmlElement)node).GetAttribute("name"), ((XmlElement)node).GetAttribute("value"));
            _grid.CellEndEdit += (sender, e) =>
                _dtm.SetParameter((string)_grid.Rows[e.RowIndex].Cells[0].Value, System.Convert.ToString(_grid.Rows[e.RowIndex].Cells[1].Value));
            Controls.Add(_grid);
        }
    }
}
