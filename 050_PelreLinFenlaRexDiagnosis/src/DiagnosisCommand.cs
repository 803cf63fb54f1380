/*
 * A context-menu command that opens the diagnosis view for the device selected in the device
 * navigation view. It shows only when invoked from a context menu, while that view is active, and
 * when the selected device matches one of four device keys. Its batch argument is the selected
 * object's GUID string. ExecuteBatch uses that argument, or the current selection when no argument
 * is given, and passes the string to Frame.OpenView with the diagnosis view's type GUID.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;


namespace PelreLin.FenlaRex.Diagnosis
{
    [TypeGuid("{79A4E149-BFE8-498E-89FE-E07DAEA27CA6}")]
    public class DiagnosisCommand : IStandardCommand
    {
        /// <summary>
        /// Keys compared against the selected device's non-simulation identification through
        /// DeviceTypeHelper.IsSameDevice.
        /// </summary>
        readonly string[] _device_keys = { "AX-3", "AX-C", "AX-5", "AX-8" };

        /// <summary>
        /// Filled from Engine.Frame on first use by the Frame property.
        /// </summary>
        IFrame _frame;
        #region IStandardCommand 成員 / IStandardCommand Members

        public string[] BatchCommand
        {
            get
            {
                // With nothing selected, the argument is Guid.Empty as a string.
                Guid objGuid = Guid.Empty;
                var selObj = GetSelectedObject();
                if (selObj != null)
                {
                    objGuid = selObj.MetaObject.ObjectGuid;
                }


                return new string[] { objGuid.ToString() };
            }
        }

        public System.Guid Category
        {
            get { return TypeGuidConstants.GUID_DEVICECMDCATEGORY; }
        }

        public string Description
        {
            get { return Resources.DIAGNOSIS_CMD_DESCRIPTION; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Resources.DIAGNOSIS_CAPTION; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Resources.Diagnosis; }
        }

        public string ToolTipText
        {
            get { return Resources.DIAGNOSIS_CMD_DESCRIPTION; }
        }

        #endregion

        #region ICommand 成員 / ICommand Members

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return BatchCommand;
        }

        /// <summary>
        /// The first argument is used unchanged. With no arguments, the selected node's ObjectGuid
        /// is used, and with no selection the method returns.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            string sObjGuid = string.Empty;
            if(arguments != null && arguments.Length > 0)
            {
                sObjGuid = arguments[0];
            }
            else
            {
                ISVNode selNode = APEnvironment.PSHelper.GetSelectedNode();
                if(selNode != null)
                {
                    sObjGuid = selNode.ObjectGuid.ToString();
                }
            }

            if (String.IsNullOrEmpty(sObjGuid))
            {
                return;
            }

            Frame.OpenView(DiagnosisViewFactory.TypeGuid, sObjGuid);
            return;
        }

        /// <summary>
        /// All three checks must pass: context menu, an active view that is the device navigation
        /// view, and a selected supported device.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (!bContextMenu)
            {
                return false;
            }

            if (Engine.Frame.ActiveView == null)
            {
                return false;
            }

            if (APEnvironment.EditorHelper.IsDeviceNaviView(Engine.Frame.ActiveView))
            {
                var selObj5 = GetSelectedObject();
                return selObj5 == null ? false : IsSupportedDevice(selObj5);
            }

            return false;
        }

        /// <summary>
        /// Returns true if any of the device keys matches.
        /// </summary>
        private bool IsSupportedDevice(IDeviceObject5 deviceObj)
        {
            return _device_keys.Any(
                devKey => APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObj.DeviceIdentificationNoSimulation, devKey));
        }

        public void RemovedFromUI()
        {
        }

        #endregion

        /// <summary>
        /// Walks node, then meta object stub cast to IMetaObject, then its object as
        /// IDeviceObject5; a null or failed cast at any step returns null.
        /// </summary>
        protected IDeviceObject5 GetSelectedObject()
        {
            var selNode = APEnvironment.PSHelper.GetSelectedNode();
            if (selNode == null) return null;
            var mo = selNode.GetMetaObjectStub() as IMetaObject;
            return mo?.Object as IDeviceObject5;
        }

        /// <summary>
        /// The frame is cached after the first non-null read.
        /// </summary>
        private IFrame Frame
        {
            get
            {
                _frame = _frame ?? Engine.Frame;
                return _frame;
            }
        }

    }
}
