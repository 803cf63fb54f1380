/*
 * Static checks over a device editor's WinForms control tree: GetVerticalTabControl digs out the
 * tab control, and the two predicates then inspect its selected tab. Each method turns a null
 * anywhere along its chain into false or null by catching NullReferenceException; other exceptions
 * reach the caller.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.Actions
{
    public static class EtherCATMasterPageUtility
    {
        public static bool IsEtherCAT490(VerticalTabControl tabCtrl)
        {
            if (tabCtrl == null)
            {
                return false;
            }

            try
            {
                if (tabCtrl.SelectedTab.Tag.GetType().Assembly.GetName().Version.Equals(new Version("4.9.0.0")))
                {
                    return true;
                }
            }
            catch (NullReferenceException)
            {
                return false;
            }

            return false;
        }

        public static bool IsEtherCATMasterPage(VerticalTabControl tabCtrl)
        {
            if (tabCtrl == null)
            {
                return false;
            }
            try
            {
                // Both must match: the tab caption is compared case-sensitively with the resource
                // title, while the Tag's full type name only has to contain the substring.
                if (tabCtrl.SelectedTab.Text.Equals(Resources.Resource.GENERAL_PAGE_TITLE) && tabCtrl.SelectedTab.Tag.GetType().ToString().Contains("EthercatMasterEditorPage"))
                {
                    return true;
                }
            }
            catch (NullReferenceException)
            {
                return false;
            }
            return false;
        }

        public static VerticalTabControl GetVerticalTabControl(IView deviceEditor)
        {
            if (deviceEditor == null)
            {
                return null;
            }

            try
            {
                // The tab control must be exactly the first child of the view control's first
                // child; any other layout yields null.
                if (deviceEditor.Control.Controls.Count > 0 && deviceEditor.Control.Controls [0].Controls.Count > 0)
                {
                    if (deviceEditor.Control.Controls [0].Controls [0] is VerticalTabControl tabCtrl)
                    {
                        return tabCtrl;
                    }                  
                }
            }
            catch (NullReferenceException)
            {
                return null;
            }

            return null;
        }
    }
}
