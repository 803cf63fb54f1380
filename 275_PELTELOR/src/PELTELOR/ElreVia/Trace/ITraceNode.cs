using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Trace;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Tree entry that moves its settings to and from an editing panel; SaveData takes no panel
    /// argument, so it reads back from the panel last given to FillData, which must therefore come
    /// first.
    /// </summary>
    public interface ITraceNode : ITreeTableNode
    {
        /// <summary>
        /// Die Daten des aktuellen Nodes in den UserControl schreiben.
        /// </summary>
        /// <param name="dlg">Zeiger auf UserControl, in welche die Daten geschrieben werden.</param>
        void FillData(UserControl dlg);

        /// <summary>
        /// Pr?ft, ob das Node eine Aufzeichnung ist.
        /// </summary>
        /// <returns>true, wenn das Node eine Aufzeichnung ist. Sonst false.</returns>
        bool IsRecord();

        /// <summary>
        /// Die Daten vom UserControl in den Node schreiben.
        /// </summary>
        void SaveData();
    }
}
