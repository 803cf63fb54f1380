/*
 * Acts as a connector editor that adds no pages and keeps the generic editor visible. Its job is
 * to supply a parameter-hiding filter and to rebuild the native parameter editor when a condition
 * parameter changes. Setting ConnectorEditorFrame moves the ParameterChanged subscription from the
 * old frame to the new one. Dispose removes that subscription and drops the handler list. The
 * filter and the condition check share that handler list, and both report false for every
 * parameter when the list is null.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
 
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal partial class HiddenConnectorEditor : UserControl, PELTELOR.ElreVia.DeviceEditor.IConnectorEditor
    {
        private IConnectorEditorFrame _connectorEditorFrame;
        /// <summary>
        /// Any non-empty string stored under this value turns hiding off entirely; a missing or
        /// empty value lets the filter handler decide.
        /// </summary>
        private const string REGISTRY_PATH = @"HKEY_LOCAL_MACHINE\SOFTWARE\ZalvaLin\BribeLor-AX\Show Hidden Parameters";
        private const string REGISTRY_KEY = "Enable";
        private IEnumerable<IParameterHandler> _paramCustomizationHandlers;
        internal HiddenConnectorEditor(IEditorPublisher editorPublisher, IEnumerable<IParameterHandler> paramChangesHandler)
        {
            InitializeComponent();

            // May be null; GetParameterFilter and IsConditionParameter then treat every parameter
            // as shown and as not a condition.
            _paramCustomizationHandlers = paramChangesHandler;
        }

        #region IConnectorEditor Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _connectorEditorFrame; }
            set
            {
                // The old frame must be detached first, or it would keep calling
                // OnParameterChanged after being replaced; only IDeviceEditorFrame2 frames are
                // subscribed, and a null value just clears the frame.
                UnsubscribeParamerChanged(_connectorEditorFrame);
                _connectorEditorFrame = value;
                SubscribeParamerChanged(_connectorEditorFrame);
            }
        }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor { get { return false; } }

        public IEditorPage[] Pages { get { return new List<IEditorPage>().ToArray(); } }

        /// <summary>
        /// True only when the view is an editor reading an IDeviceObject5 that is the same device
        /// as the frame's associated device; it is false without a frame.
        /// </summary>
        public bool GetMatch(IView view)
        {
            if (!(view is IEditor editor)) return false;
            if (!(editor.GetObjectToRead().Object is IDeviceObject5 devObj)) return false;
            IDeviceObject iConnectorEditorFrameDeviceObject = GetDeviceObject(false);
            if (iConnectorEditorFrameDeviceObject == null) return false;
            return APEnvironment.DeviceTypeHelper.IsSameDevice(devObj, iConnectorEditorFrameDeviceObject);
        }

        public HideParameterDelegate GetParameterFilter()
        {
            // The filter handler is resolved once, when the delegate is built, not on each call.
            var paramHandler = this.GetParameterHandler<IParameterFilterHandler>();
            return (paramId, components) =>
            {
                IDeviceObject deviceObject = GetDeviceObject();

                if (_paramCustomizationHandlers == null)
                {
                    return false;
                }

                // Read on every call, so a change to the registry value applies the next time the
                // filter runs.
                var registryValue = (string)Registry.GetValue(REGISTRY_PATH, REGISTRY_KEY, null);
                if (!string.IsNullOrEmpty(registryValue))
                {
                    return false;
                }

                var isHidden = paramHandler.CanHideParamter(deviceObject, ConnectorId, paramId, components);
                return isHidden;
            };
        }

        public void Reload() { }

        public void Save(bool bCommit) { }

        #endregion IConnectorEditor Members

        /// <summary>
        /// gets IParameterHandler of same type from _paramCustomizationHandlers comparses the type of derrived parameter handler with T.
        /// </summary>
        /// <typeparam name="T">Type of the Parameter Handler</typeparam>
        private T GetParameterHandler<T>() where T : class, IParameterHandler
        {
            // Null entries are skipped; First throws InvalidOperationException when no handler is
            // of type T, and a null list gives null.
            return _paramCustomizationHandlers?.First(item => item != null && item is T) as T;
        }

        /// <summary>
        /// Get the Device Object associated with the Connector editor
        /// </summary>
        /// <param name="toModify">bool toModify</param>
        protected IDeviceObject GetDeviceObject(bool toModify = false)//default it to false
        {
            // Returns null while no frame is set; false requests the object for reading only.
            return (ConnectorEditorFrame as IConnectorEditorFrame)?.GetAssociatedDeviceObject(toModify);
        }

        protected void UpdatePages(IDeviceEditorFrame2 frame)
        {
            APEnvironment.DeviceEditorHelper.ReloadNativeParamEditor(frame);
        }

        // unsubscribes to event handler to IDeviceEditorFrame event ParameterChanged
        private void UnsubscribeParamerChanged(IConnectorEditorFrame connectorEditorFrame)
        {
            if (connectorEditorFrame is IDeviceEditorFrame2 deviceEditorFrame2)
            {
                deviceEditorFrame2.ParameterChanged -= new ParameterChangedEventHandler(OnParameterChanged);
            }
        }

        // attaches listener to IDeviceEditorFrame event ParameterChanged
        private void SubscribeParamerChanged(IConnectorEditorFrame connectorEditorFrame)
        {
            if (connectorEditorFrame is IDeviceEditorFrame2 deviceEditorFrame2)
            {
                deviceEditorFrame2.ParameterChanged += new ParameterChangedEventHandler(this.OnParameterChanged);
            }
        }

        // handles Device's ParameterChanged event to check and update parameters hidden/shown
        protected virtual void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            var deviceObject = GetDeviceObject();

            // Only changes to condition parameters trigger a reload; changes to other parameters
            // leave the pages as they are.
            if (IsConditionParameter(deviceObject, e.ConnectorId, e.Parameter.Id, e.Path))
            {
                // The cast succeeds here because SubscribeParamerChanged attaches this handler
                // only to IDeviceEditorFrame2 frames.
                UpdatePages(ConnectorEditorFrame as IDeviceEditorFrame2);
            }

        }

        // provides result by performing operation on all parameter handlers to check if parameterId passed is a condition parameter or not
        protected bool IsConditionParameter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath)
        {
            if (_paramCustomizationHandlers == null)
            {
                return false;
            }

            // Any stops at the first handler that reports true, so later handlers are not asked.
            return _paramCustomizationHandlers.Any(handler => handler != null && handler.IsConditionParameter(devObj, connectorId, paramId, componentPath));
        }
    }
}
