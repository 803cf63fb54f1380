/*
 * Validates the new alias address cell against the same unsigned range of 1 to 0xFFFF as the
 * current alias address. On a valid value, it clears Cancel and, when the scan control's parent is
 * the device scan form, calls that form's private UpdateCopyButton through reflection. Exceptions
 * are ignored, and a warning box appears whenever Cancel is still set at the end.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using System.Windows.Forms;
using Reflection = PelreLin.FenlaRex.CommonUtilities.Reflection;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    internal class NewAliasAddressValidator : ITreeTableEditorValidator
    {
        public void Validate(ScanControlEx scanControl, TreeTableViewEditEventArgs e)
        {
            try
            {
                if (uint.TryParse(e.Value as string, out uint result) && result >= 1 && result <= 0xffff)
                {
                    e.Cancel = false;
                    if (scanControl.Parent is PELTELOR.ElreVia.DeviceScan.DeviceScanForm parent)
                    {
                        Reflection.InvokePrivateMethod(parent, "UpdateCopyButton");
                    }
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
