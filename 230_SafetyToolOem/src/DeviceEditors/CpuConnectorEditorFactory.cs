/*
 * Supplies an editor for child connectors whose module type and interface equal the constants.
 * GetMatch scores a connector through IsMatch, and Create returns a new CpuConnectorEditor whose
 * only page is a NoEditionPage holding a NoEditionPageControl. The editor holds no parameter
 * state, so Reload and Save do nothing and it offers no parameter filter.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace SafetyToolOem.DeviceEditors
{
    [TypeGuid( "{ae58b56e-7faa-42b0-8df8-55ab48fa6356}" )]
    public class CpuConnectorEditorFactory : IConnectorEditorFactory
    {
        #region Public
        /// <summary>
        /// The null check comes first, so the property reads after it never run on null. All four
        /// conditions must hold.
        /// </summary>
        public static bool IsMatch( IConnector connector )
        {
            bool isMatch = 
                connector != null &&
                connector.ConnectorRole == ConnectorRole.Child && 
                connector.ModuleType == Constants.CytatroBusSlaveType &&
                connector.Interface == Constants.MiiInterfaceName;

            return isMatch;
        }

        /// <summary>
        /// All arguments are ignored, including paramFilter, and every call returns a new editor.
        /// </summary>
        public IConnectorEditor Create( IDeviceObject deviceObject, IConnector connector,
                                        HideParameterDelegate paramFilter )
        {
            CpuConnectorEditor connectorEditorFrame = new CpuConnectorEditor();
            return connectorEditorFrame;
        }

        public int GetMatch( IDeviceObject deviceObject, IConnector connector )
        {
            // Returns 1000 when IsMatch accepts the connector and -1 otherwise. deviceObject plays
            // no part in the score.
            int match = IsMatch( connector ) ? 1000 : -1;
            return match;
        }
        #endregion
    }

    [TypeGuid( "{c3fbf593-e562-4d0f-b01c-0cec7089ffdf}" )]
    internal class CpuConnectorEditor :IConnectorEditor
    {
        #region Implementation of IConnectorEditor

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
        public int ConnectorId { get; set; }
        public bool HideGenericEditor { get { return true; } }
        public IEditorPage[] Pages { get { return _pages; } }

        public HideParameterDelegate GetParameterFilter()
        {
            // Returning null supplies no parameter filter for this editor.
            return null;
        }

        public void Reload()
        {
        }

        public void Save( bool commit )
        {
        }

        #endregion

        /// <summary>
        /// Created once per editor, so Pages returns the same page and control on every read.
        /// </summary>
        private readonly IEditorPage[] _pages = new IEditorPage[] { new NoEditionPage() };
    }

    [TypeGuid("{de3b0c85-20ab-4ebb-9429-f2243aa29ee8}")]
    internal class NoEditionPage : IEditorPage
    {
        #region Constructors
        public NoEditionPage()
        {
            Control = new NoEditionPageControl();
        }
        #endregion

        #region Implementation of IEditorPage

        public System.Windows.Forms.Control Control { get; private set; }
        public System.Drawing.Icon Icon { get { return null; } }
        /// <summary>
        /// The page title comes from the resource strings.
        /// </summary>
        public string PageName { get { return Strings.NoEditionPage_PageName; } }

        #endregion
    }
}
