// Written for this build (family code, from its callers in 091's parameter-list editor): the dialog that edits the list of configuration ids a list may be downloaded to.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ALDARIO.ParameterModel.ViewModel;

namespace ALDARIO.Combivis.Base.Dialogs
{
    /// <summary>A check list of the configuration ids the descriptions and the project's devices know; the ids checked are the result.</summary>
    public class CfgIDListEditor : Form
    {
        readonly CheckedListBox _ids = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        CfgIDListEditor(IEnumerable<int> knownIds, ICollection<int> currentIds, string caption)
        {
            Text = caption;
            foreach (int id in knownIds.Concat(currentIds).Distinct().OrderBy(i => i))
                _ids.Items.Add(id, currentIds.Contains(id));
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_ids);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Shows the ids of the described devices and of the project's devices, the current ones checked; on OK the ids checked.</summary>
        public static DialogResult EditCfgIdList(IEnumerable<IXML_DeviceViewModel> describedDevices, IEnumerable<IXML_DeviceViewModel> projectDevices,
            List<int> currentIds, out List<int> selectedIds, string caption)
        {
            var known = describedDevices.Concat(projectDevices).Select(d => d.ConfigID);
            using (var dialog = new CfgIDListEditor(known, currentIds, caption))
            {
                DialogResult result = dialog.ShowDialog();
                selectedIds = result == DialogResult.OK ? dialog._ids.CheckedItems.Cast<int>().ToList() : new List<int>(currentIds);
                return result;
            }
        }
    }
}
