/*
 * Decides whether this project's EtherCAT master overview page replaces the page whose identifier
 * is "EtherCATMasterOverviewPage" for a connector. GetMatch accepts only connectors with module
 * type 64 whose host parameter ETC_MASTER_SUPPORT_MEMORY_SERVICE parses as true, scoring them
 * 1000, and Create builds the page only on that score. ShowEditor, the appearance-factory side,
 * first requires the connector's device object to be an IDeviceObject5. It then uses
 * IsCDSECATMasterOverviewPage to find the matching page by identifier, hide it, and record the
 * XMLFileHelper type from that page's assembly. SortPages leaves page order untouched.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor
{
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceCommunicationEditor;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Ethercat;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// ECATMasterOverviewEditorFactory.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{3B8D43E7-E55F-4BA0-B69C-3DBFE75E9958}")]
    internal class ECATMasterOverviewEditorFactory : IConnectorEditorFactory, IAppearancePageFactory2
    {
        /// <summary>
        /// Host parameter id that GetMatch reads; its text must parse as a boolean true for the
        /// connector to match.
        /// </summary>
        public const uint ETC_MASTER_SUPPORT_MEMORY_SERVICE = 0x30000003;
        private const string ECAT_MASTER_OVERVIEW_PAGE = "EtherCATMasterOverviewPage";

        /// <summary>
        /// GetMatch
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector == null)
            {
                return -1;
            }
            if (connector.ModuleType != 64)
            {
                return -1;
            }
            bool isSupportMemoryService = false;
            if (connector.HostParameterSet.Contains(ETC_MASTER_SUPPORT_MEMORY_SERVICE))
            {
                string value = connector.HostParameterSet.GetParameter(ETC_MASTER_SUPPORT_MEMORY_SERVICE).Value;
                // TryParse leaves the flag false for text such as "1" or "yes", so only "true" in
                // any letter case enables the page.
                Boolean.TryParse(value, out isSupportMemoryService);
            }
            if (!isSupportMemoryService)
            {
                return -1;
            }
            // 1000 is the score that Create and IsCDSECATMasterOverviewPage compare against, so a
            // change here must be matched there.
            return 1000;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (GetMatch(deviceObject, connector).Equals(1000))
            {
                return new EtherCATMasterOverviewPage();
            }
            return null;
        }

        public int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages)
        {
            // Returns a copy in the original order; the -1 result goes back to the caller together
            // with that list.
            sortedPages = new List<IEditorPage>(pages);
            return -1;
        }

        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            // Starts as true so that every early return leaves the page shown.
            bShowEditor = true;                        
            if ((connector?.GetDeviceObject() as IDeviceObject5) == null)
            {
                return -1;
            }
            if (IsCDSECATMasterOverviewPage(nProjectHandle, objectGuid, connector, page, out bShowEditor))
            {
                // Resolves the helper type by name through reflection on the assembly of the page
                // being hidden; Assembly.GetType returns null if no such type exists there.
                Utilities.XMLFileHelperType = page.GetType().Assembly.GetType("PELTELOR.ElreVia.Ethercat.XMLFileHelper");                
                return 100;
            }            
            return -1;
        }

        private bool IsCDSECATMasterOverviewPage(int projectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = true;            
            IDeviceObject sourceDevObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IDeviceObject;

            // GetMatch decides only from the connector, so the device object read above does not
            // affect the result.
            int matchResult = GetMatch(sourceDevObj, connector);
            if (!matchResult.Equals(1000))
            {
                return false;
            }

            IEditorPageAppearance3 appearance = page as IEditorPageAppearance3;
            if (appearance == null)
            {
                return false;
            }

            if (appearance.PageIdentifier.Equals(ECAT_MASTER_OVERVIEW_PAGE, StringComparison.InvariantCultureIgnoreCase))
            {
                // Hiding that page and returning true makes ShowEditor answer 100 instead of -1.
                bShowEditor = false;                
                return true;
            }            
            return false;
        }
    }
}
