/*
 * Decides whether the editor is shown for a connector and leaves the page order unchanged.
 * ShowEditor always sets bShowEditor to true. It returns 100 when the device object passes any of
 * the three Utilities adapter checks, and -1 otherwise. SortPages returns a copy of the pages in
 * their given order, together with -1.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    [TypeGuid("{60ACF044-2182-4F30-9E1E-3B380196374D}")]
    public class EditorPagesAppearanceFactory : IAppearancePageFactory2
    {
        #region Implement interface

        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = true;

            // The as cast yields null when the device object does not implement IDeviceObject5,
            // and that null is passed to the checks.
            var deviceObj = connector.GetDeviceObject() as IDeviceObject5;

            if (Utilities.Instance.IsComAdapterExceptAX332(deviceObj) || Utilities.Instance.IsComAdatperUnderAX332(deviceObj) || Utilities.Instance.IsComAdatperUnderAX2(deviceObj))
            {
                return 100;
            }

            return -1;
        }

        public int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages)
        {
            // A new list with the same items in the same order, so the caller's list is not the
            // one handed back.
            sortedPages = new List<IEditorPage>(pages);
            return -1;
        }
        #endregion

    }

}
