/*
 * Editor page that owns one RackSettingsControl, created along with the page.
 * CytatroConnectorEditor casts Control back to that type to reach the slot box. The page reports a
 * fixed identifier, a resource title and no icon.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace SafetyToolOem.DeviceEditors
{
    [TypeGuid( "{1cb8d91b-2ce5-4bab-a2e2-d423665a3186}" )]
    internal class RackSettingsPage : IEditorPage, IEditorPageAppearance
    {
        #region Constructors
        public RackSettingsPage()
        {
            Control = new RackSettingsControl();
        }
        #endregion

        #region Implementation of IEditorPage

        public Control Control { get; private set; }
        public Icon Icon { get { return null; } }

        #endregion

        #region Implementation of IEditorPageAppearance

        public string PageIdentifier { get { return "RackSetting"; } }
        public string PageName { get { return Strings.RackSettingsPage_PageName; } }

        #endregion
    }
}
