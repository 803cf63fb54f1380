/*
 * Connector editor that owns the hardware I/O configuration page and keeps it in step with the
 * online state and with pin-selection changes. Initialize finds the online device of the root
 * controller, subscribes to its login and logout events, and registers for the pin-selection
 * message keyed by the device's GUID. Reload creates the page on first use and refreshes it. Save
 * stores the device object inside one undo step when the page is dirty. Dispose removes the
 * subscriptions and the page.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using GalaSoft.MvvmLight.Messaging;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views;

[TypeGuid("{27F3BEA2-6EBE-4529-B792-359CD44101C7}")]
internal class IOConfigEditor : UserControl, IConnectorEditor
{
    private IOnlineDevice _onlineDevice;

    private HWIOConfigEditorPage _HWIOConfigCustomizedPage;

    /// <summary>
    /// Dispose标志
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// A SystemException anywhere in these steps is discarded, so the steps after it, such as the
    /// Messenger registration, may not happen.
    /// </summary>
    public void Initialize(IObject deviceObj)
    {
        try
        {
            var rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(deviceObj.MetaObject.ObjectGuid, deviceObj.MetaObject.ProjectHandle);
            _onlineDevice = OnlineMgr.GetOnlineDevice(rootControllerGuid);
            AttachToOnlineManager();

            // The token matches the one AXModelBase sends after writing pin functions, so a
            // pin-selection change reloads this editor's page.
            Messenger.Default.Register<IDeviceObject>(this, Constants.MESSENGER_PIN_SELECTION_MODIFIED + deviceObj.MetaObject.ObjectGuid.ToString(), OnPinSelectionModified);
        }
        catch (SystemException)
        {
        }
    }

    public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

    public int ConnectorId { get; set; }

    public bool HideGenericEditor => false;

    /// <summary>
    /// Only Reload creates the page, so before the first Reload this array holds a single null
    /// entry.
    /// </summary>
    public IEditorPage[] Pages
    {
        get
        {
            var pages = new IEditorPage[] {
                _HWIOConfigCustomizedPage
            };
            return pages;
        }
    }

    public HideParameterDelegate GetParameterFilter()
    {
        return null;
    }

    /// <summary>
    /// Creates the page on first use and refreshes its view. It marks the page online when the
    /// controller is already connected but never sets it offline; OnDeviceLogout does that.
    /// </summary>
    public void Reload()
    {
        if (_HWIOConfigCustomizedPage == null)
        {
            _HWIOConfigCustomizedPage = new HWIOConfigEditorPage(this, ConnectorId);
        }
        _HWIOConfigCustomizedPage.Reload();

        if (_onlineDevice != null && _onlineDevice.IsConnected)
        {
            _HWIOConfigCustomizedPage.SetOnlineStatus(true);
        }
    }

    private void OnPinSelectionModified(IDeviceObject deviceObject)
    {
        Reload();
    }

    /// <summary>
    /// Does nothing unless the associated object can be modified and the page reports changes. If
    /// SetObject throws, the finally block closes the compound action and then undoes it, so a
    /// failed save leaves no partial change; the exception still propagates.
    /// </summary>
    public void Save(bool bCommit)
    {
        var metaObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
        if (metaObject != null && metaObject.IsToModify)
        {
            if (_HWIOConfigCustomizedPage.IsDirty)
            {
                var undoManager = APEnvironment.ObjectMgr.GetUndoManager(metaObject.ProjectHandle);
                var savedstatus = false;
                try
                {
                    undoManager.BeginCompoundAction(Name);
                    APEnvironment.ObjectMgr.SetObject(metaObject, bCommit, this);
                    savedstatus = true;
                }
                finally
                {
                    undoManager.EndCompoundAction();
                    if (!savedstatus)
                    {
                        undoManager.Undo();
                    }
                }
            }
        }
    }

    private void AttachToOnlineManager()
    {
        if (null != _onlineDevice)
        {
            _onlineDevice.AfterDeviceLogin += OnDeviceLogin;
            _onlineDevice.AfterDeviceLogout += OnDeviceLogout;
        }
    }

    private void DetachToOnlineManager()
    {
        if (null != _onlineDevice)
        {
            _onlineDevice.AfterDeviceLogin -= OnDeviceLogin;
            _onlineDevice.AfterDeviceLogout -= OnDeviceLogout;
        }
    }

    /// <summary>
    /// Login and logout events can come from any controller, so each handler acts only when the
    /// event's GUID matches the root controller of the edited object.
    /// </summary>
    private void OnDeviceLogin(object sender, OnlineEventArgs e)
    {
        var rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(ConnectorEditorFrame.Editor.ObjectGuid, ConnectorEditorFrame.Editor.ProjectHandle);
        if (rootControllerGuid.Equals(e.GuidObject))
        {
            _HWIOConfigCustomizedPage?.SetOnlineStatus(true);
        }
    }

    private void OnDeviceLogout(object sender, OnlineEventArgs e)
    {
        var rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(ConnectorEditorFrame.Editor.ObjectGuid, ConnectorEditorFrame.Editor.ProjectHandle);
        if (rootControllerGuid.Equals(e.GuidObject))
        {
            _HWIOConfigCustomizedPage?.SetOnlineStatus(false);
        }
    }

    /// <summary>
    /// The _disposed flag makes repeated calls return early. Unsubscribing here stops later online
    /// events and pin-selection messages from reaching a disposed editor.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            Messenger.Default.Unregister<IDeviceObject>(this, OnPinSelectionModified);
            DetachToOnlineManager();
            _HWIOConfigCustomizedPage?.Dispose();
            _HWIOConfigCustomizedPage = null;
        }

        _disposed = true;
        base.Dispose(disposing);
    }
}
