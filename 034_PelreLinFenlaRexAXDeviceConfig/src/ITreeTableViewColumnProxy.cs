using PELTELOR.ElreVia.Controls.Controls;

// This proxy class is used to get/invoke the "TreeTableViewColumn" class memeber.
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface ITreeTableViewColumnProxy : IReflectionProxy
    {
        /// <summary>
        /// Installs the given editor on the column and returns an ITreeTableViewEditor.
        /// </summary>
        ITreeTableViewEditor SetEditor(TreeTableViewColumn column, ITreeTableViewEditor editor);
    }
}
