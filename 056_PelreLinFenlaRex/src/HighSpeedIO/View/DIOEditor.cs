using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface.Constants;


/// <summary>
/// Namespace of the HighSpeedIO Editor in DIAStudio+.
/// </summary>
namespace PelreLin.FenlaRex.HighSpeedIO.View
{
    /// <summary>
    /// The HighSpeedIO Editor Class.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{541984D8-75AD-4CB8-B493-4C7C3FA138BF}")]
    public class DIOEditor : UserControl, IDiaCustomizedEditor
    {
        #region Members

        /// <summary>
        /// The DIO Configuration Editor Page, storage the DIO function view.
        /// </summary>
        private DIOEditorPage _dioConfigPage;

        /// <summary>
        /// The parameter monitor helper.
        /// </summary>
        private ViewModel.AX3.DioParameterMonitorHelper _dioParamSetMonitor;

        /// <summary>
        /// If has initialized.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// If the frame need to refresh.
        /// </summary>
        private bool _forceRefresh = false;
        #endregion

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public DIOEditor()
        {
            
        }

        /// <summary>
        /// Initializes the object with the device information.
        /// </summary>
        /// <param name="deviceObj">The device object the object is created for.</param>
        /// <param name="matchInfo">The match info for this device.</param>
        public void Initialize(IDeviceObject deviceObj, IDeviceMatchInfo matchInfo)
        {
            // A null device leaves the editor uninitialized, so Reload and Dispose would then
            // dereference null configurations.
            if (deviceObj == null)
            {
                return;
            }

            // Event handlers are attached before the factory check, so an early return below still
            // leaves them registered until Dispose.
            AttachToOnlineManager();
            AttachToMainFrame();

            IPSNode slotNode = APEnvironment.PSHelper.FindNode(deviceObj.MetaObject.ParentObjectGuid, deviceObj.MetaObject.ProjectHandle);
            IDeviceObject curSlot = slotNode.GetObject(false) as IDeviceObject;
            // The slot's parent is the axis reference; for the AX8 Basic series the factory is
            // built from the device itself, otherwise from the slot.
            IDeviceObject axisRef =slotNode.ParentNode.GetObject(false) as IDeviceObject;
            bool isNodeAB = APEnvironment.DeviceTypeHelper.IsSameDevice(axisRef, DeviceTypeConstants.AX8Basic_DEVICE_SERIES);
            IConfigFactory factory = isNodeAB ? Utilities.CreateConfigFactory(deviceObj) : Utilities.CreateConfigFactory(curSlot);
            if (factory == null)
            {
                return;
            }

            // The HighSpeedIO configuration must exist and be loaded before the digital IO
            // configuration is created from it.
            HighSpeedIoCfg = factory.CreateHighSpeedIOConfig(curSlot, null);
            // Registering before LoadConfigData means a reload message raised during loading is
            // already caught.
            HighSpeedIoCfg.EventMessenger.Register<ReloadEventArgs>(this, HighSpeedIoCfg.EventMessenger.ReloadEventToken, OnReloadEvent);
            HighSpeedIoCfg.LoadConfigData();
            DigitalIOCfg = factory.CreateDigitalIOConfig(this, HighSpeedIoCfg);
        }

        /// <summary>
        /// Gets or sets the ConnectorEditorFrame.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        /// <summary>
        /// Gets the HighSpeedIO Configuration.
        /// </summary>
        public IHighSpeedIOConfig HighSpeedIoCfg { get; private set; }

        /// <summary>
        /// Gets or sets the Digital IO Configuration.
        /// </summary>
        public IDigitalIOConfig DigitalIOCfg { get; set; }

        /// <summary>
        /// Gets or sets the connector ID.
        /// </summary>
        public int ConnectorId { get; set; }

        #region IBaseDeviceEditor 成员

        /// <summary>
        /// Gets the value indicating if the generic editor (parameter page) displayed by ElreVia should be hidden.
        /// </summary>
        public bool HideGenericEditor
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the custom device editor pages.
        /// </summary>
        public IEditorPage[] Pages
        {
            get
            {
                return new IEditorPage[] { _dioConfigPage };
            }
        }

        /// <summary>
        /// Get the parameter HideParameterDelegate.
        /// </summary>
        /// <returns></returns>
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }


        #endregion //IBaseDeviceEditor 成员


        /// <summary>
        /// Delegate fot the reload event.
        /// </summary>
        /// <param name="eventArgs">The event argument.</param>
        private void OnReloadEvent(ReloadEventArgs eventArgs)
        {

            // The reload only updates the configuration and marks the page stale; the views are
            // rebuilt when this editor next becomes the active view.
            HighSpeedIoCfg.Update(eventArgs.HsioConfig, false);
            _forceRefresh = true;
        }

        /// <summary>
        /// Reload all views.
        /// </summary>
        public void Reload()
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            // The dirty state is captured before loading, so a change made only by the first load
            // can be told apart from a user edit.
            bool dirtyFlag = (primaryProject != null) ? primaryProject.Dirty : false;
            DigitalIOCfg.LoadConfiguration();

            if (_dioParamSetMonitor == null)
            {
                // The monitor is created once and reused across reloads.
                _dioParamSetMonitor = new ViewModel.AX3.DioParameterMonitorHelper(HighSpeedIoCfg, 
                    OnParameterChanged);
                
            }

            if (_dioConfigPage == null)
            {
                // The page is built on the first reload and only refreshed afterwards, so Pages
                // holds null until Reload has run.
                _dioConfigPage = new DIOEditorPage(HighSpeedIoCfg, DigitalIOCfg);
            }
            else
            {
                _dioConfigPage.Reload();
            }

            if (!_initialized)
            {
                _initialized = true;
                // Only on the first reload: if loading alone dirtied the project, the project is
                // saved to clear that flag.
                if ((primaryProject != null) && primaryProject.Dirty && !dirtyFlag)
                {
                    ClearDirtyFlag(primaryProject);
                }
            }
            // The online state is only checked for the current project; ConnectorEditorFrame must
            // be set before Reload.
            int num = ConnectorEditorFrame.Editor.ProjectHandle;
            if ((num == APEnvironment.PSHelper.GetCurrentProjectHandle()) &&
                SystemInstances.OnlineMgr.GetOnlineDevice(APEnvironment.PSHelper.GetRootControllerGuid(this.ConnectorEditorFrame.Editor.ObjectGuid, num)).IsConnected)
            {
                // Only sets online; going offline is left to the logout handler.
                _dioConfigPage.SetOnlineStatus(true);
            }          
        }


        /// <summary>
        /// Saves the editor; this editor keeps no data of its own to store.
        /// </summary>
        /// <param name="bCommit">Whether the changes are committed.</param>
        public void Save(bool bCommit)
        {

        }

        #region update HighSpeedIO UI after closing NC parameter page
        /// <summary>
        /// Gets the editor of the device.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="frame">The editor frame contains the parameter page.</param>
        /// <returns>The parameter page editor.</returns>
        private IConnectorEditor GetEditor<T>(IDeviceEditorFrame2 frame) where T : IConnectorEditor
        {
            if (frame == null)
            {
                return null;
            }

            // Returns the first editor of type T in the frame, or null when there is none.
            return frame.BaseDeviceEditors
                .Where(editor => editor is T)
                .FirstOrDefault() as IConnectorEditor;
        }

        /// <summary>
        /// Updates the page.
        /// </summary>
        /// <param name="frame">The editor frame.</param>
        private void UpdatePages(IDeviceEditorFrame2 frame)
        {
            if (frame == null)
            {
                return;
            }

            Reload();
            APEnvironment.DeviceEditorHelper.ReloadNativeParamEditor(frame);
            
        }

        
        /// <summary>
        /// Responds to the changes of the parameters.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterChangedEventArgs"/> instance containing the event data.</param>
        /// <returns>True if successfully responds.</returns>
        private bool OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e == null)
            {
                return false;
            }

            // A parameter change can still arrive after disposal, when the configurations are
            // already null.
            if (this.IsDisposed)
            {
                return false;
            }

            // 获取参数页面的编辑器，如果编辑器为空或编辑器不是 DIOEditor，则返回 false。
            IConnectorEditor editor = GetEditor<DIOEditor>(sender as IDeviceEditorFrame2);
            if (editor == null)
            {
                return false;
            }

            // Changes are only applied when the sender is a WinForms container whose active
            // control can be inspected.
            if (!(sender is UserControl containerControl))
            {
                return false;
            }

            // 如果当前的参数编辑页面是主页面 DIOEditorPage，则直接返回 false。
            if (containerControl.ActiveControl is DIOEditorPage)
            {
                // Changes made on this editor's own page are already in the configuration, so they
                // are not applied again.
                return false;
            }

            // 更新Configurable Components，刷新参数页面的编辑器
            UpdateConfigurableComponent(e);
            // Always returns false, whether or not the change was applied.
            return false;
        }

        private void UpdateConfigurableComponent(ParameterChangedEventArgs e)
        {
            // Only connector 0 parameters are handled; others are ignored.
            if (e.ConnectorId == 0)
            {
                // 确认参数是否为 HSIO 相关。
                bool isRelativeParams = false;
                foreach (long paramId in DigitalIOCfg.ParameterIdList)
                {
                    // Only parameters listed by the digital IO configuration trigger an update and
                    // reload.
                    if (paramId == e.Parameter.Id)
                    {
                        isRelativeParams = true;
                        break;
                    }
                }

                if (!isRelativeParams)
                {
                    return;
                }

                object IECValue = null;
                ConvertToIECValue(e.DataElement.Value, out IECValue);
                // An empty path updates the parameter as a whole; otherwise only the component
                // named by the first path element changes.
                if (e.Path.Length == 0)
                {
                    DigitalIOCfg.UpdateParameter(e.Parameter.Id, IECValue);
                }
                else
                {
                    DigitalIOCfg.UpdateConfigurableComponent(e.Parameter.Id, e.Path[0], IECValue);
                }
                Reload();
            }
        }

        private void ConvertToIECValue(string value, out object IECValue)
        {
            TypeClass propType;
            // The string is parsed as an IEC integer literal; the resulting type class is
            // discarded.
            SystemInstances.LanguageModelMgr.GetConverterFromIEC().GetInteger(value, out IECValue, out propType);
        }

        #endregion

        /// <summary>
        /// Clears the dirty flag of a project.
        /// </summary>
        /// <param name="primaryProject">The project.</param>
        private void ClearDirtyFlag(IProject primaryProject)
        {
            // Writing the device object back before saving lets the project save complete with the
            // editor's state.
            IMetaObject metaObject = ((IObject)this.ConnectorEditorFrame.GetAssociatedDeviceObject(true)).MetaObject;
            APEnvironment.ObjectMgr.SetObject(metaObject, true, this.ConnectorEditorFrame);
            primaryProject.Save();
        }

        #region Handling Online Connection
        /// <summary>
        /// Attaches to the OnlineManager.
        /// </summary>
        private void AttachToOnlineManager()
        {
            SystemInstances.OnlineMgr.AfterDeviceLogin += new AfterDeviceLoginEventHandler(OnDeviceLogin);
            SystemInstances.OnlineMgr.AfterDeviceLogout += new AfterDeviceLogoutEventHandler(OnDeviceLogout);
        }

        /// <summary>
        /// Detaches the OnlineManager.
        /// </summary>
        private void DetachToOnlineManager()
        {
            SystemInstances.OnlineMgr.AfterDeviceLogin -= new AfterDeviceLoginEventHandler(OnDeviceLogin);
            SystemInstances.OnlineMgr.AfterDeviceLogout -= new AfterDeviceLogoutEventHandler(OnDeviceLogout);
        }

        /// <summary>
        /// Handles the device login event by online manager.
        /// </summary>
        /// <param name="sender">The online manager.</param>
        /// <param name="e">The online event arguments.</param>
        private void OnDeviceLogin(object sender, OnlineEventArgs e)
        {
            if (this.ConnectorEditorFrame == null)
            {
                return;
            }

            // Only a login on the root controller owning this editor switches the page to online.
            if (object.Equals(APEnvironment.PSHelper.GetRootControllerGuid(this.ConnectorEditorFrame.Editor.ObjectGuid, this.ConnectorEditorFrame.Editor.ProjectHandle),
                              e.GuidObject))
            {
                _dioConfigPage.SetOnlineStatus(true);
            }
        }

        /// <summary>
        /// Handles the device logout event by online manager.
        /// </summary>
        /// <param name="sender">The online manager.</param>
        /// <param name="e">The online event arguments.</param>
        private void OnDeviceLogout(object sender, OnlineEventArgs e)
        {
            if (this.ConnectorEditorFrame == null)
            {
                return;
            }

            // Only a logout on the root controller owning this editor returns the page to offline.
            if (object.Equals(APEnvironment.PSHelper.GetRootControllerGuid(this.ConnectorEditorFrame.Editor.ObjectGuid, this.ConnectorEditorFrame.Editor.ProjectHandle),
                              e.GuidObject))
            {
                _dioConfigPage.SetOnlineStatus(false);
            }
        }
        #endregion

        #region MainFrame
        /// <summary>
        /// Gets the frame of the main window.
        /// </summary>
        private IFrame17 MainFrame
        {
            get{return APEnvironment.Engine.Frame as IFrame17;}
        }

        /// <summary>
        /// Attaches to the main frame.
        /// </summary>
        private void AttachToMainFrame()
        {
            MainFrame.ActiveViewChanged += OnActiveViewChanged;
        }

        /// <summary>
        /// Switches to currently main view.
        /// </summary>
        /// <param name="sender">The frame.</param>
        /// <param name="e">No used.</param>
        private void OnActiveViewChanged(object sender, EventArgs e)
        {
            IView view = this.MainFrame.ActiveView;
            if (view == null)
            {
                return;
            }

            // The stale flag is cleared before updating, so one reload event causes exactly one
            // refresh.
            if (view == this.ConnectorEditorFrame && _forceRefresh)
            {
                _forceRefresh = false;
                UpdatePages(this.ConnectorEditorFrame as IDeviceEditorFrame2);
            }
        }

        /// <summary>
        /// Detaches to the main frame.
        /// </summary>
        private void DetachFromMainFrame()
        {
            MainFrame.ActiveViewChanged -= OnActiveViewChanged;
        }

        #endregion MainFrame

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">If disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second dispose, where the nulled fields would throw.
            if (this.IsDisposed)
            {
                return;
            }
            if (disposing)
            {
                // Unregister before disposing the configuration, since the messenger belongs to
                // it.
                HighSpeedIoCfg?.EventMessenger.Unregister<ReloadEventArgs>(this, HighSpeedIoCfg.EventMessenger.ReloadEventToken);
                _dioParamSetMonitor?.Dispose();
                _dioParamSetMonitor = null;

                _dioConfigPage?.Dispose();
                _dioConfigPage = null;

                ConnectorEditorFrame = null;

                (HighSpeedIoCfg as IDisposable)?.Dispose();
                HighSpeedIoCfg = null;
                (DigitalIOCfg as IDisposable)?.Dispose();
                DigitalIOCfg = null;

                // Detaching stops the online and frame events from reaching a disposed editor.
                DetachToOnlineManager();
                DetachFromMainFrame();
            }
            base.Dispose(disposing);
        }
    }
}
