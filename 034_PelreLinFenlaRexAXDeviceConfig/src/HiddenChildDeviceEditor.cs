/*
 * Connector editor for the CNC master device. It reacts only to changes of condition parameters:
 * it refreshes the editor pages, and when the changed parameter is the show/hide parameter, it
 * also hands each child device object back to the object manager so those children are refreshed
 * as well.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.WhiteBoard;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using IParameterHandler = PelreLin.FenlaRex.AXDeviceConfig.IParameterHandler;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    class HiddenChildDeviceEditor : HiddenConnectorEditor
    {
        public HiddenChildDeviceEditor(IEditorPublisher editorPublisher, IEnumerable<IParameterHandler> paramChangesHandler)
            : base(editorPublisher, paramChangesHandler)
        {          
        }

        protected override void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            var devObj = GetDeviceObject(false);
            // Changes to parameters that are not condition parameters are ignored entirely.
            if (IsConditionParameter(devObj, e.ConnectorId, e.Parameter.Id, e.Path))
            {                
                UpdatePages(ConnectorEditorFrame as IDeviceEditorFrame2);

                // This check runs only after the pages have been updated.
                if(IsCNCMasterShowHideParam(devObj, e))
                {
                    UpdateChildDeviceParamEditor(devObj);
                }                
            }
        }


        /// <summary>
        /// Only the parameter id is compared; the connector and path of the change play no part.
        /// </summary>
        private bool IsCNCMasterShowHideParam(IDeviceObject devObj, ParameterChangedEventArgs e)
        {     

            if (e.Parameter.Id.Equals(AXDeviceConstants.CNC_MASTER_DEVICE_SHOW_HIDE_PARAM_ID))
            {
                return true;
            }
            return false;
        }

        private void UpdateChildDeviceParamEditor(IDeviceObject devObj)
        {
            var objManager = (IObjectManager)APEnvironment.ObjectMgr;
            
            // Children that are not device objects are skipped.
            foreach (var node in APEnvironment.PSHelper.GetChildren(devObj.MetaObject.ProjectHandle, devObj.MetaObject.ObjectGuid))
            {
                var childDev = node.GetObject(true) as IDeviceObject;
                if (childDev != null)
                {
                    objManager.SetObject(childDev.MetaObject, true, null);
                }
            }            
        }


    }
}
