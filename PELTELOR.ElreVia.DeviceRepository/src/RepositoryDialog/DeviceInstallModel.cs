// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the list of install results in the repository dialog).
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The results of the last installation: a row per file, with the converter's messages below it.</summary>
    internal class DeviceInstallModel : AbstractTreeTableModel
    {
        static readonly DeviceInstallModel s_instance = new DeviceInstallModel();

        DeviceInstallModel()
        {
            UnderlyingModel.AddColumn(Strings.Status, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public static DeviceInstallModel Instance
        {
            get { return s_instance; }
        }

        /// <summary>The row added last at the top (null when there is none).</summary>
        public DeviceInstallNode LastRootNode { get; private set; }

        /// <summary>Adds a row below the parent (at the top when null) and returns it.</summary>
        public DeviceInstallNode AddNode(DeviceInstallNode parent, string stMessage, string stTooltip, DeviceDescriptionMessageSeverity severity)
        {
            var node = new DeviceInstallNode(parent, stMessage, stTooltip, severity);
            if (parent == null)
            {
                UnderlyingModel.AddRootNode(node);
                LastRootNode = node;
            }
            else
            {
                parent.AddChild(node);
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
            }
            return node;
        }

        public void Clear()
        {
            UnderlyingModel.ClearRootNodes();
            LastRootNode = null;
        }
    }
}
