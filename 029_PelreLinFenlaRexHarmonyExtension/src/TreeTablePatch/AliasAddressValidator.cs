/*
 * Validates an edited alias address cell: the text must parse as an unsigned integer from 1 to
 * 0xFFFF (65535). A valid value clears Cancel and flags the scan control's alias addresses as
 * changed. Text such as "0", "70000" or "abc" leaves Cancel at the value it arrived with,
 * exceptions are ignored, and a warning box appears whenever Cancel ends up set.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    internal class AliasAddressValidator : ITreeTableEditorValidator
    {
        public void Validate(ScanControlEx scanControl, TreeTableViewEditEventArgs e)
        {
            try
            {
                if (uint.TryParse(e.Value as string, out uint result) && result >= 1 && result <= 0xffff)
                {
                    e.Cancel = false;
                    scanControl.AliasAddressChanged = true;
                }
            }
            catch
            {
            }
            finally
            {
                if (e.Cancel)
                {
                    MessageBox.Show(Resource.ALIASADDRESS_WARNING_MESSAGE, Resource.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }
}
