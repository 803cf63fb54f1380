/*
 * Decides whether a connector gets the customized editors and builds them. GetMatch returns
 * MATCH_VALUE when either of two parameter handlers, a filter handler and a conditional value
 * handler, monitors the connector. Create wraps the monitoring handlers in a hidden connector
 * editor, or in the child-device variant when the device is the CNC master device. ShowEditor
 * works only on the native parameter editor page: it swaps the value column's editor for a
 * CustomizedGenericValueEditor that wraps the original editor. The handlers, the configuration and
 * the proxies are built on first use and then cached in fields, so every call on one factory
 * instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    [TypeGuid("{438AC053-8CDB-46F0-93D1-A914F6529B5D}")]
    public class ConnectorEditorFactory : IConnectorEditorFactory, IAppearancePageFactory2, IAppearancePageFactory
    {
        /// <summary>
        /// GetMatch returns this when a handler monitors the connector, and -1 otherwise.
        /// </summary>
        private const int MATCH_VALUE = 201;
        /// <summary>
        /// This is a column id that the editor proxy turns into a column index, not an index
        /// itself.
        /// </summary>
        private const int VALUE_COLUMN_ID = 5;
        /// <summary>
        /// A page is treated as the native parameter editor only when its PageIdentifier equals
        /// this text exactly.
        /// </summary>
        private const string NATIVE_PARAM_EDITOR_IDENTIFIER = "ParameterEditor";

        private ITreeTableViewColumnProxy _treeTableViewColumnProxy;
        private IParameterEditorProxy _parameterEditorProxy;

        private readonly IParameterMatcherFactory _paramMatcherFactory;
        private readonly IConditionMatcherFactory _conditionMatcherFactory;

        private IConditionalParamConfiguration _configuration;
        private IParameterFilterHandler _paramFilterHandler;
        private IConditionalValueHandler _conditionalValueHandler;

        public ConnectorEditorFactory()
        {
            // Left null so that the parameterEditorProxy getter builds the default proxy on first
            // use.
            _parameterEditorProxy = null;

            _paramMatcherFactory = new ParameterMatcherFactory();
            _conditionMatcherFactory = new ConditionMatcherFactory();       
        }

        /// <summary>
        /// Lets a caller supply the proxy. If it passes null, the getter still falls back to the
        /// default proxy.
        /// </summary>
        internal ConnectorEditorFactory(IParameterEditorProxy parameterEditorProxy)
        {
            _parameterEditorProxy = parameterEditorProxy;

            _paramMatcherFactory = new ParameterMatcherFactory();
            _conditionMatcherFactory = new ConditionMatcherFactory();
        }


        /// <summary>
        /// Returns null for a null connector. A null device is allowed: it gets an empty handler
        /// list and the plain HiddenConnectorEditor, because IsCNCMasterDevice rejects null.
        /// </summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {

            if (connector == null)
            {
                return null;
            }

            var editorPublisher = APEnvironment.EditorPublisherFactory.Create();

            // The result is a deferred LINQ Where query, so IsConnectorMonitored runs again each
            // time the editor enumerates the handlers.
            var paramChangesHandlers = GetParamCustomizationHandler(deviceObject, connector.ConnectorId);
            if (!IsCNCMasterDevice(deviceObject))
            {
                return new HiddenConnectorEditor(editorPublisher, paramChangesHandlers);
            }
            return new HiddenChildDeviceEditor(editorPublisher, paramChangesHandlers);
        }



        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector == null)
            {
                return -1;
            }

            // The device object is passed on unchecked, so a null device reaches the handlers
            // here.
            if (!IsConnectorMonitored(deviceObject, connector.ConnectorId))
            {
                return -1;
            }
            return MATCH_VALUE;
        }

        /// <summary>
        /// Keeps the page order unchanged by copying the list, and returns -1.
        /// </summary>
        public int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages)
        {
            sortedPages = new List<IEditorPage>(pages);
            return -1;
        }

        /// <summary>
        /// bShowEditor is true on every path. The method returns 200 only for the native parameter
        /// page when the conditional value handler monitors the connector. The filter handler is
        /// not consulted here.
        /// </summary>
        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = true;

            if (connector == null)
            {
                return -1;
            }

            if( IsNativeDeviceParameterEditorPage(page))
            {
                var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(objectGuid, nProjectHandle);

                if (this.ConditionalValueHandler.IsConnectorMonitored(deviceObject, connector.ConnectorId))
                {
                    // The lazy properties are passed, not the fields, so both proxies exist before
                    // CustomizeValueEditor uses them.
                    CustomizeValueEditor(page, this.ConditionalValueHandler, parameterEditorProxy, treeTableViewColumnProxy);
                    return 200;
                }
            }

            return -1;
        }


        #region private functions

        /// <summary>
        /// Virtual, so a derived class can supply a different column proxy.
        /// </summary>
        internal virtual ITreeTableViewColumnProxy treeTableViewColumnProxy
        {
            get
            {
                if (_treeTableViewColumnProxy == null)
                {
                    _treeTableViewColumnProxy = new TreeTableViewColumnProxy();
                }

                return _treeTableViewColumnProxy;
            }
        }

        internal virtual IParameterEditorProxy parameterEditorProxy
        {
            get
            {
                if (_parameterEditorProxy == null)
                {
                    _parameterEditorProxy = new ParameterEditorProxy();
                }

                return _parameterEditorProxy;
            }
        }

        private bool IsNativeDeviceParameterEditorPage(IEditorPage page)
        {
            // A null page or a page without appearance data fails the cast and counts as not
            // native.
            IEditorPageAppearance pageAppearance = page as IEditorPageAppearance;
            if (pageAppearance == null)
            {
                return false;
            }
            return pageAppearance.PageIdentifier == NATIVE_PARAM_EDITOR_IDENTIFIER;
        }


        /// <summary>
        /// If the value column is not found, the page is left unchanged. Otherwise the column's
        /// current editor is wrapped, so edits the handler does not customize still reach it.
        /// </summary>
        private static void CustomizeValueEditor(IEditorPage nativeParamEditor, IConditionalValueHandler handler, IParameterEditorProxy editorProxy, ITreeTableViewColumnProxy treeTableViewColumnProxy)
        {
            int indexOfColumn = editorProxy.GetIndexOfColumn(nativeParamEditor, VALUE_COLUMN_ID);
            if (indexOfColumn < 0)
            {
                return;
            }
            TreeTableViewColumn column = editorProxy.GetTreeTableModel(nativeParamEditor).GetColumn(indexOfColumn);
            treeTableViewColumnProxy.SetEditor(column, new CustomizedGenericValueEditor(column.Editor, handler));
        }

        private bool IsConnectorMonitored(IDeviceObject devObj, int connectorId)
        {
            // True as soon as one handler reports the connector; null entries are skipped.
            return ParamCustomizationHandlers.Any(handler =>
                handler != null && handler.IsConnectorMonitored(devObj, connectorId));
        }

        /// <summary>
        /// Both checks must pass: the Id is compared with InvariantCultureIgnoreCase and the Type
        /// must match exactly.
        /// </summary>
        private bool IsCNCMasterDevice(IDeviceObject devObj)
        {
            return devObj != null &&
                   devObj.DeviceIdentification.Id.Equals(AXDeviceConstants.CNC_MASTER_DEVICE_ID, StringComparison.InvariantCultureIgnoreCase) &&
                   devObj.DeviceIdentification.Type == AXDeviceConstants.CNC_MASTER_DEVICE_TYPE;
        }

        #endregion


        #region
        /// <summary>
        /// Built once on first read. Only ConditionalValueHandler uses it.
        /// </summary>
        IConditionalParamConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    //The client path can't be passed in because the editor factory is created during plugin init.
                    _configuration = new ConditionalParamConfigurationProvider().Create(path: null);
                }
                return _configuration;
            }
        }

        internal IParameterFilterHandler ParamFilterHandler
        {
            get
            {
                // Built with the same two matcher factory instances that the conditional value
                // handler gets.
                if (_paramFilterHandler == null)
                    _paramFilterHandler = new ParameterFilterHandler(null, _paramMatcherFactory, _conditionMatcherFactory);


                return _paramFilterHandler;


            }
        }

        internal IConditionalValueHandler ConditionalValueHandler
        {
            get
            {
                if (_conditionalValueHandler == null)
                    _conditionalValueHandler = new ConditionalValueHandler(Configuration, _paramMatcherFactory, _conditionMatcherFactory);
                
                return _conditionalValueHandler;
            }
        }
        /// <summary>
        /// Each read builds a new list, but it holds the same cached handlers, filter handler
        /// first. Callers that keep the list therefore see the same handler objects.
        /// </summary>
        internal IEnumerable<IParameterHandler> ParamCustomizationHandlers
        {
            get
            {
                    return new List<IParameterHandler>
                    {
                        ParamFilterHandler,
                        ConditionalValueHandler
                    };


            }
        }


        /// <summary>
        /// Keeps the order of ParamCustomizationHandlers. For example, if only the conditional
        /// value handler monitors connector 3, the sequence yields that one handler.
        /// </summary>
        internal IEnumerable<IParameterHandler> GetParamCustomizationHandler(IDeviceObject deviceObject, int connectorId)
        {
            if (deviceObject == null) return new List<IParameterHandler>();

            return ParamCustomizationHandlers.Where(handler => handler != null && handler.IsConnectorMonitored(deviceObject, connectorId));
        }



        #endregion
    }
}
