/*
 * Builds and coordinates the view models behind the free encoder settings page for one device
 * connector. The constructor uses the connector's device to create an object provider and loads
 * the transmission and mechanics configuration. It also creates the encoder standard type
 * configuration, an online monitor and an input assistant, and passes these to two child view
 * models. Reload uses the changed parameter to decide whether to read the encoder type data or the
 * transmission and mechanics data again. A change event from the transmission configuration pushes
 * the modulo value back through the encoder type view model, and Dispose unsubscribes from that
 * event and releases the configurations and the provider.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.Model;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.ViewModel
{
    public class DMC_EncoderGeneralVM : IDisposable
    {
        private readonly IConnectorContext _connectorContext;
        private ConnectorEditorObjectProvider _deviceObjProvider;
        private EncoderTransMechConfig _encoderTransMechConfig;
        private EncoderStandardTypeConfig _encoderStanardTypeConfig;
        private readonly InputAssistant _inputAssistant;

        #region Properties

        public TransMechVM TransMechVM { get; set; }
        public EncoderStandardTypeVM EncoderStanTypeVM { get; set; }
        public OnlineMonitorVM OnlineMonitorVM { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The device's project handle and object guid identify the device to the provider, and
        /// both configurations read through that same provider.
        /// </summary>
        public DMC_EncoderGeneralVM( IConnectorContext connectorContext )
        {
            _connectorContext = connectorContext;

            IDeviceObject deviceObj = _connectorContext.GetDevice( false );
            _deviceObjProvider = new ConnectorEditorObjectProvider( deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid, connectorContext?.GetConnectorEditorFrame() );

            // load and initialize transmission ratio and mechanical parameters
            _encoderTransMechConfig = new EncoderTransMechConfig( _deviceObjProvider );
            _encoderTransMechConfig.LoadConfiguration();
            // This subscription is the only link that carries transmission changes to
            // EncoderStanTypeVM. Dispose removes it.
            _encoderTransMechConfig.OnTransMechChanged += new TransMechChangedEventHandler( OnTransMechChanged );

            // load and initialize encoder configuration
            _encoderStanardTypeConfig = new EncoderStandardTypeConfig( _connectorContext, _deviceObjProvider );
            OnlineMonitorVM = new OnlineMonitorVM( connectorContext?.GetDevice( false ) );
            _inputAssistant = new InputAssistant( deviceObj.MetaObject.ProjectHandle, _connectorContext.GetAppGuid(), deviceObj );

            // initialize view models
            TransMechVM = new TransMechVM( _encoderTransMechConfig );
            // Built last because it takes both configurations and the input assistant. The
            // standard type configuration is not loaded in the constructor, so its data comes in
            // through Reload.
            EncoderStanTypeVM = new EncoderStandardTypeVM( _encoderStanardTypeConfig, _encoderTransMechConfig, _inputAssistant );
        }

        #endregion

        public void OnTransMechChanged( object sender, EventArgs e )
        {
            // Assigning ModuloValue its own current value runs the property setter again after the
            // transmission or mechanics configuration has changed.
            EncoderStanTypeVM.ModuloValue = EncoderStanTypeVM.ModuloValue;
        }

        /// <summary>
        /// Example: a DMC_DATA_ENCODER_TYPE change on the axis connector, sent by the frame that
        /// edits this device, reloads only the encoder type data. Any other parameter id from the
        /// same source reloads only the transmission and mechanics data.
        /// </summary>
        internal void Reload( Object sender, ParameterChangedEventArgs e )
        {
            // without sender or event data -> reload everything
            if ( sender == null || e == null )
            {
                Reload();
                return;
            }

            // only events raised by a device editor frame are handled
            IDeviceEditorFrame2 deviceEditorFrame = sender as IDeviceEditorFrame2;
            if ( deviceEditorFrame == null )
            {
                return;
            }

            // the event is created from current device edit page
            if ( IsTarget( deviceEditorFrame, e ) == false )
            {
                return;
            }

            // reload the data in editor page
            if ( e.Parameter.Id == ( long )MappingList.AX_DATA_DRIVE_MODE ||
                 e.Parameter.Id == ( long )MappingList.DMC_DATA_ENCODER_TYPE ||
                 e.Parameter.Id == ( long )MappingList.DMC_DATA_FEEDBACK_SELECTION ||
                 e.Parameter.Id == ( long )MappingList.AX_DATA_MOTION_PROFILE_MODULO_RANGE ||
                 e.Parameter.Id == ( long )MappingList.AX_DATA_MOTION_PROFILE_MODULO_TYPE )
            {
                _encoderStanardTypeConfig.LoadConfiguration();
                EncoderStanTypeVM.Reload( _encoderStanardTypeConfig );
            }
            else
            {
                _encoderTransMechConfig.LoadConfiguration();
                TransMechVM.Reload( _encoderTransMechConfig );
            }
        }

        /// <summary>
        /// Reloads both halves, transmission and mechanics first. In each half the configuration
        /// reads its data before its view model is refreshed from it.
        /// </summary>
        internal void Reload()
        {
            _encoderTransMechConfig.LoadConfiguration();
            TransMechVM.Reload( _encoderTransMechConfig );
            _encoderStanardTypeConfig.LoadConfiguration();
            EncoderStanTypeVM.Reload( _encoderStanardTypeConfig );
        }

        /// <summary>
        /// 过滤点检修改引起的一系列改动：是否需要进行重载
        /// </summary>
        /// <param name="deviceEditorFrame"></param>
        /// <param name="e"></param>
        private bool IsTarget( IDeviceEditorFrame2 deviceEditorFrame, ParameterChangedEventArgs e )
        {
            // is current edit page device which date modified. if not -> return
            Guid editorDeviceGuid = deviceEditorFrame.Editor.ObjectGuid;
            // The device object is fetched through the provider on every check, so the comparison
            // always uses the provider's current device.
            IDeviceObject deviceObj = _deviceObjProvider.GetDeviceObjectToRead(null, false);
            if ( editorDeviceGuid != deviceObj.MetaObject.ObjectGuid )
            {
                return false;
            }

            // filter to get connector id which has influence for current encoder configuration page
            if ( e.ConnectorId != Constants.AXIS_CONNECTOR_ID )
            {
                return false;
            }

            return true;
        }

        #region IDisposable Support

        private bool _disposed = false; // To detect redundant calls
        /// <summary>
        /// The _disposed flag makes a second call a no-op, so OnlineMonitorVM.Dispose is not
        /// reached again after the property has been set to null.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if ( _disposed )
                return;

            if ( disposing )
            {
                // Removing the handler with a new delegate instance works because delegate
                // equality compares the target and the method.
                _encoderTransMechConfig.OnTransMechChanged -= new TransMechChangedEventHandler( OnTransMechChanged );
                TransMechVM = null;
                EncoderStanTypeVM = null;
                OnlineMonitorVM.Dispose();
                OnlineMonitorVM = null;
                _deviceObjProvider?.Dispose();
                _encoderStanardTypeConfig?.Dispose();
                _encoderTransMechConfig?.Dispose();
                _deviceObjProvider = null;
                _encoderStanardTypeConfig = null;
                _encoderTransMechConfig = null;
            }

            _disposed = true;
        }
        public void Dispose()
        {
            Dispose( true );
            // Follows the standard dispose pattern. Finalization is suppressed for any derived
            // type that adds a finalizer.
            GC.SuppressFinalize( this );
        }

        #endregion
    }
}
