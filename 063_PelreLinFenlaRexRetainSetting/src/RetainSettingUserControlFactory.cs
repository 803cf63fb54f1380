/*
 * Creates the retain settings control for a device editor. It returns null unless it is given
 * exactly one argument, that argument is an IDeviceEditor, and the created control reports itself
 * visible.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.PropertyControls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.RetainSetting.View;

namespace PelreLin.FenlaRex.RetainSetting
{
    [TypeGuid("{2605C83C-CA03-49C7-AE8B-8B1CEE04AAC7}")]
    public class RetainSettingUserControlFactory : IDiaUserControlFactory
    {
        public UserControl Create(params object[] args)
        {
            if (args == null)
            {
                return null;
            }
            if (args.Length != 1)
            {
                return null;
            }

            if (args[0] is IDeviceEditor editor)
            {
                var retainControl = new RetainSettingsControl(editor);
                // The control decides its own visibility from the editor's device; an invisible
                // one is dropped rather than returned.
                if (retainControl.IsVisible)
                {
                    return retainControl;
                }
            }

            return null;
        }
    }
}
