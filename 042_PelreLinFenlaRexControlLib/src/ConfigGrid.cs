// Missing vendor code (PelreLin.FenlaRex.ControlLib), written for this project: the configuration grid control
// (a data grid in a user control). Other parts place it in XAML under this part's assembly, so it is compiled
// with the part. Only what callers use: the inner data grid.
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// A user control that shows its data in a data grid.
    /// </summary>
    public class ConfigGrid : UserControl
    {
        internal DataGrid dg;

        public ConfigGrid()
        {
            dg = new DataGrid();
            Content = dg;
        }
    }
}
