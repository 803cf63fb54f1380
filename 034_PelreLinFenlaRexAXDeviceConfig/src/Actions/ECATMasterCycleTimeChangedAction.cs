using System;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.Actions
{
    [TypeGuid("{64C55DAB-14BC-4C4D-97B3-1012053680AB}")]
    class ECATMasterCycleTimeChangedAction : IBeforeCompiler
    {
        private const int EtherCATMasterType = 64;
        private IDeviceObjectHelper DeviceObjectHelper => APEnvironment.DeviceObjectHelper;

        public MatchCode GetMatch(IPSNode node)
        {
            try
            {
                // Nodes without an IDeviceObject5 device object are not claimed, and neither are
                // devices of any other type.
                if (!(DeviceObjectHelper.GetDeviceObject(node) is IDeviceObject5 devObj))
                {
                    return MatchCode.Unknown;
                }
                if (devObj.DeviceIdentificationNoSimulation.Type == EtherCATMasterType)
                {
                    return MatchCode.Device;
                }
            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error(GetType().ToString(), e.Message);
                return MatchCode.Unknown;
            }
           
            return MatchCode.Unknown;
        }

        public void OnBeforeCompile(IPSNode node)
        {
            try
            {
                if (!(APEnvironment.Engine.Frame.ActiveView is IDeviceEditorFrame))
                {
                    return;
                }

                var curView = APEnvironment.Engine.Frame.ActiveView;
                VerticalTabControl tabCtrl = EtherCATMasterPageUtility.GetVerticalTabControl(curView);
                // All three checks must pass; the utility methods return null or false, rather
                // than throwing, when a link in the control chain is null.
                if (tabCtrl == null || !EtherCATMasterPageUtility.IsEtherCAT490(tabCtrl) || !EtherCATMasterPageUtility.IsEtherCATMasterPage(tabCtrl))
                {
                    return;
                }

                APEnvironment.Engine.EditorManager.SaveEditor((curView as IEditorView).Editor, true);

                // The method is looked up by name on the page object held in the selected tab's
                // Tag, and both of its two parameters get null.
                Reflection.InvokePrivateMethod(tabCtrl.SelectedTab.Tag, "Application_Idle", new object[] { null, null });
            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error(GetType().ToString(), e.Message);
            }            
        }
    }
}
