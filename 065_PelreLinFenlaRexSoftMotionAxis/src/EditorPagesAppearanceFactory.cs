/*
 * Decides which property pages appear for axis and encoder devices that EditorConfigData
 * recognises, and in what order. ShowEditor claims a matched connector with priority 100. It then
 * asks CanShowParameterEditorPage whether the page stays visible, which uses the FILTER_PAGE_DIC
 * table of hidden page names for each device kind and a host parameter that switches the scaling
 * mapping page. SortPages moves the general settings page to the front for matched devices.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using RALLAVIK.Core.Components;
using RALLAVIK.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    [TypeGuid("{0DC41E8C-32A5-4774-805A-94B20CA74E8D}")]
    public class EditorPagesAppearanceFactory : IAppearancePageFactory2
    {
        /// <summary>
        /// These names are compared against page.Control.Name, not against the page's display name.
        /// </summary>
        private const string PAGE_IO_MAPPING_EDITOR = "IoMappingEditorPage";
        private const string PAGE_SCALING_MAPPING = "ScalingMappingPage";
        private const string PAGE_SOFTMOTION_LIGHT = "SoftMotionLightPage";
        private const string PAGE_BASIC = "BasicPage";
        private const string PAGE_ENCODER = "EncoderPage";

        /// <summary>
        /// Decide whether the editor can be shown depending on the current selection.
        /// </summary>
        /// <param name="nProjectHandle">The current project.</param>
        /// <param name="objectGuid">The device object.</param>
        /// <param name="connector">The device parameters.</param>
        /// <param name="page">The current page.</param>
        /// <param name="bShowEditor">true, if the editor is visible.</param>
        /// <returns>Return > 0, if the editor can be shown, otherwise -1.</returns>
        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector,
            IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = false;

            if (connector == null)
            {
                return -1;
            }

            var deviceObject = connector.GetDeviceObject();
            if (deviceObject != null && EditorConfigData.ConfigData.IsMatchedDevice(deviceObject, connector.ConnectorId))
            {
                bShowEditor = this.CanShowParameterEditorPage(deviceObject, connector, page);
                return 100;
            }

            // A device not matched here leaves its page visible and gets -1, so this factory does
            // not claim it.
            bShowEditor = true;
            return -1;
        }

        /// <summary>
        /// Maps a device match key to the control names of the pages hidden for devices matching
        /// that key. For example, a device matching ETHERCAT_DML_AXIS loses the IO mapping and
        /// SoftMotionLight pages, while a virtual axis loses only the basic page.
        /// </summary>
        private readonly Dictionary<string, List<string>> FILTER_PAGE_DIC = new Dictionary<string, List<string>>()
        {
            { Constants.ETHERCAT_SM_AXIS, new List<string>() { PAGE_IO_MAPPING_EDITOR, PAGE_BASIC } },
            { Constants.ETHERCAT_DML_AXIS, new List<string>() { PAGE_IO_MAPPING_EDITOR, PAGE_SOFTMOTION_LIGHT } },
            { Constants.ETHERCAT_DML_VELOCITY_AXIS, new List<string>() { PAGE_IO_MAPPING_EDITOR, PAGE_SOFTMOTION_LIGHT } },
            { Constants.ETHERCAT_DML_C2000_AXIS, new List<string>() { PAGE_IO_MAPPING_EDITOR, PAGE_SOFTMOTION_LIGHT } },
            { Constants.ETHERCAT_DML_MX300_AXIS, new List<string>() { PAGE_IO_MAPPING_EDITOR, PAGE_SOFTMOTION_LIGHT } },
            { Constants.DMC_ENCODER, new List<string>() { PAGE_ENCODER} },
            { Constants.VIRTUAL_AXIS, new List<string>() { PAGE_BASIC }},
        };

        /// <summary>
        /// Returns true to keep the page. A page without a control name is always kept. The scaling
        /// mapping page, matched ignoring case, is kept only when the host parameters contain
        /// ENABLE_MAPPING_PAGE_ID and its value parses as true. Any other page is hidden once one
        /// table key matches the device and lists the name, using an exact, case-sensitive
        /// comparison.
        /// </summary>
        private bool CanShowParameterEditorPage(IDeviceObject deviceObject, IConnector connector, IEditorPage page)
        {
            if (string.IsNullOrEmpty(page.Control.Name))
            {
                return true;
            }

            if (page.Control.Name.Equals(PAGE_SCALING_MAPPING, StringComparison.OrdinalIgnoreCase))
            {
                // bool.Parse accepts only true or false text, ignoring case; any other stored
                // value throws out of this method.
                return connector.HostParameterSet.Contains(Constants.ENABLE_MAPPING_PAGE_ID) &&
                     bool.Parse(((IDataElement)connector.HostParameterSet.GetParameter(Constants.ENABLE_MAPPING_PAGE_ID)).Value);
            }

            foreach (var entry in this.FILTER_PAGE_DIC)
            {
                if (EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, entry.Key) && entry.Value.Contains(page.Control.Name))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sorts the appearance pages.
        /// </summary>
        /// <param name="nProjectHandle">The current project.</param>
        /// <param name="objectGuid">The device object.</param>
        /// <param name="pages">The pages to sort.</param>
        /// <param name="sortedPages">The sorted page.</param>
        /// <returns>Return > 0, if the appearance pages are handled, otherwise -1.</returns>
        public int SortPages(int nProjectHandle, Guid objectGuid,
            List<IEditorPage> pages, out List<IEditorPage> sortedPages)
        {
            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(objectGuid, nProjectHandle);
            if (deviceObject != null && EditorConfigData.ConfigData.IsMatchedDevice(deviceObject))
            {
                sortedPages = new List<IEditorPage>();
                if (pages == null) { return -1; }

                // The general settings page is found by comparing PageName with the localized
                // resource text, ignoring case.
                var generalSettingsPage = pages.Find(x => x.PageName.Equals(
                        Resources.AXIS_GENERAL_SETTING_PAGE_NAME, StringComparison.InvariantCultureIgnoreCase));
                if (generalSettingsPage == null)
                {
                    sortedPages = new List<IEditorPage>(pages);
                    return -1;
                }

                // The found page is removed from the caller's list and the rest is appended in its
                // original order, so [A, General, B] becomes [General, A, B].
                sortedPages.Add(generalSettingsPage);
                pages.Remove(generalSettingsPage);
                sortedPages.AddRange(pages);
                return 100;
            }

            sortedPages = new List<IEditorPage>(pages);
            return -1;
        }
    }
}
