/*
 * Takes part in the device editor's page appearance so that, for each page about to be shown, the
 * host can be told whether to hide it. ShowEditor gets the device object from the connector and
 * tries the handlers in a fixed order: access control pages, the system settings page, then the IO
 * mapping page on AX2, AX3, AX5 and AX8 controllers. The first handler that claims the page
 * returns 100 with its bShowEditor decision. Pages no handler claims return -1, after the scanner
 * page of one device identity has had content injected. SortPages keeps the host's order.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher.EIPScannerPageInjecter;
    using PelreLin.FenlaRex.AXDeviceConfig.Resources;
    using PelreLin.FenlaRex.AXDeviceConfig.RightSettings;
    using PelreLin.FenlaRex.CommonUtilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [TypeGuid("{59A31E07-59DF-4D3A-A561-BE6A34940FCF}")]
    public class EditorPagesAppearanceFactory : IAppearancePageFactory2
    {
        /// <summary>
        /// Shows the editor.
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="objectGuid">Guid of the editor object</param>
        /// <param name="connector">The connector</param>
        /// <param name="page">The reference to editor page object which can be changed</param>
        /// <param name="bShowEditor">return value, indicating whether the editor should be shown (true) or not (false)</param>
        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            // bShowEditor starts true, so every -1 path leaves the page visible.
            bShowEditor = true;
            var deviceObject = connector?.GetDeviceObject() as IDeviceObject5;
            if (deviceObject == null)
            {
                // Reached when the connector is null or its device object isn't an IDeviceObject5.
                return -1;
            }

            // The access control check runs first for every page because it also records page
            // types and caches the communication editor, even when it doesn't claim the page.
            if (this.TryHandleAccessControlEditors(deviceObject, page, out bShowEditor))
            {
                return 100;
            }

            // The system settings handler claims the page without hiding it, so the IO mapping and
            // scanner checks are skipped for that page.
            if (this.TryHandleSystemSettingPage(page, out bShowEditor))
            {
                return 100;
            }

            if (this.TryHandleIoMappingEditorPage(deviceObject, page, out bShowEditor))
            {
                return 100;
            }

            // Injection does not claim the page; the method still returns -1.
            if (this.IsScannerEditorPage(page, deviceObject))
            {
                EIPScannerPageInjecter.Inject(page, deviceObject, connector);
            }

            return -1;
        }

        private bool TryHandleIoMappingEditorPage(IDeviceObject deviceObject, IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = true;
            if (!APEnvironment.AxDeviceConfigHelper.IsAX3Controller(deviceObject)
                && !APEnvironment.AxDeviceConfigHelper.IsAX2Controller(deviceObject)
                && !APEnvironment.AxDeviceConfigHelper.IsAX5Controller(deviceObject)
                && !APEnvironment.AxDeviceConfigHelper.IsAX8Controller(deviceObject))
            {
                return false;
            }

            var appearancePage = page as IEditorPageAppearance;
            // Only the page identified as IOMappingEditor is claimed; other pages on these
            // controllers fall through to the scanner check.
            if (appearancePage == null || !appearancePage.PageIdentifier.Equals("IOMappingEditor", StringComparison.InvariantCulture))
            {
                return false;
            }

            // Hide some invalid editor pages
            var invisiblePageNames = new[]
            {
                Resource.ETHERCAT_INNER_SETUP_IO_MAPPING_TAB,
                Resource.ETHERCAT_INNER_SETUP_IEC_OBJECTS_TAB,
                Resource.ETHERCAT_PARA_B_R_IEC_OBJECTS_TAB,
                Resource.ETHERCAT_PARA_B_R_IO_MAPPING_TAB,
                Resource.SYSTEM_IEC_OBJECT_PAGE_NAME,
                Resource.ETHERCAT_FOE_UPGRADE_IO_MAPPING,
                Resource.ETHERCAT_FOE_UPGRADE_IEC_OBJECTS,
                Resource.DELTA_DEVICEBUSCYCLE_IO_MAPPING_TAB,
            };
            // The page is hidden when its name equals one of the listed resource names exactly
            // (invariant culture, case-sensitive). Otherwise it stays visible, but it is still
            // claimed, so the scanner check does not run.
            bShowEditor = !invisiblePageNames.Any(name => name.Equals(page.PageName, StringComparison.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Claims the System Settings page with bShowEditor left true. The effect is that later
        /// handlers skip that page.
        /// </summary>
        private bool TryHandleSystemSettingPage(IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = true;
            if (!this.IsSystemSettingsPage(page))
            {
                return false;
            }

            return true;
        }

        private bool TryHandleAccessControlEditors(IDeviceObject4 deviceObject, IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = true;
            if (!this.IsAccessControlEditors(page, deviceObject.MetaObject.ObjectGuid))
            {
                return false;
            }

            // Access control pages are hidden on a controller or a device in simulation mode. For
            // other devices the page is not claimed and falls through to the remaining handlers.
            if (AxDeviceConfigHelper.IsController(deviceObject) || deviceObject.SimulationMode)
            {
                bShowEditor = false;
                return true;
            }

            return false;
        }

        private bool IsSystemSettingsPage(IEditorPage page)
        {
            var parameterPage = page as IEditorPageAppearance;
            if (parameterPage == null)
            {
                return false;
            }

            return parameterPage.PageIdentifier.Equals("System Settings", StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns a copy of the incoming list in unchanged order, with -1, the same value
        /// ShowEditor gives for pages it leaves alone.
        /// </summary>
        public int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages)
        {
            sortedPages = new List<IEditorPage>(pages);
            return -1;
        }

        private bool IsAccessControlEditors(IEditorPage page, Guid objectGuid)
        {
            // Pages are matched by the runtime type's simple name, and each match records that
            // type in RightSettingsPageHelper's static properties.
            var pageType = page.GetType();
            switch (pageType.Name)
            {
                case "UserManagementPage":
                    RightSettingsPageHelper.UserManagementPageType = pageType;
                    // The page's private _comEditor field is read and cached under the object guid
                    // before the show or hide decision is made.
                    var communicationEditor = page.GetPrivateFieldValue("_comEditor") as ICommunicationEditor;
                    RightSettingsPageHelper.Instance.CacheCommunicationEditor(objectGuid, communicationEditor);
                    return true;
                case "RightsManagementPage":
                    RightSettingsPageHelper.RightsManagementPageType = pageType;
                    return true;
                case "SymbolSetAuthorization":
                    RightSettingsPageHelper.SymbolSetAuthorizationPageType = pageType;
                    return true;
                default:
                    return false;
            }
        }

        private bool IsScannerEditorPage(IEditorPage page, IDeviceObject deviceObject)
        {
            var editorPage = page as IEditorPageAppearance3;
            if (editorPage == null)
            {
                return false;
            }

            // Only devices whose identification id equals "0000 100B", ignoring case, qualify.
            if (!string.Equals(deviceObject.DeviceIdentification.Id, "0000 100B", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // A scanner page that has no control yet is not injected into.
            return editorPage.PageIdentifier.Equals("ScannerEditorPage", StringComparison.Ordinal) && (page.Control != null);
        }
    }
}
