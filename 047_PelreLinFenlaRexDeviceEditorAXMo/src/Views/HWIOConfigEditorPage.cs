/*
 * Hosts the hardware I/O configuration view inside a Windows Forms user control so the device
 * editor can show it as an editor page. The view comes from ViewCreator and is placed in the
 * element host. Reload, SetOnlineStatus and IsDirty pass through to that view; without a view, the
 * first two do nothing and IsDirty returns false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel;
using Control = System.Windows.Forms.Control;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Views;

[AssociatedOnlineHelpTopicAttribute("DIADesigner-AX.chm::/add_a_motion_control_module.htm")]
[AssociatedOnlineHelpTopicAttribute("DIADesigner-AX.chm::/add_a_motion_control_module.htm")]
public partial class HWIOConfigEditorPage : UserControl, IEditorPageAppearance3, ICustomizedEditorPage
{
    private DiaViewBase _hwIoConfigView;

    /// <summary>
    /// Any exception while creating the view leaves the page with an empty host instead of failing
    /// construction.
    /// </summary>
    internal HWIOConfigEditorPage(IConnectorEditor deviceEditor, int connectorId)
    {
        InitializeComponent();
        try
        {
            var creator = new ViewCreator(deviceEditor);
            _hwIoConfigView = creator.Create();
        }
        catch (Exception)
        {
            _hwIoConfigView = null;
        }

        elementHost.Child = _hwIoConfigView;
    }

    public Control Control => this;

    public bool HasOnlineMode => true;

    public Icon Icon => null;

    public bool IsOnline { get; set; }

    public IList<Control> OnlineModeExcludeList => new List<Control>() { this };

    public string PageIdentifier => Constants.HW_IO_PAGE_IDENTIFIER;

    public string PageName => Resources.HWIO_CONFIG_PAGE_NAME;


    /// <summary>
    /// True only when the view's DataContext is an AbstractIOConfigVM whose model reports unsaved
    /// changes; with no view it is false.
    /// </summary>
    public bool IsDirty => _hwIoConfigView?.DataContext is AbstractIOConfigVM vm && vm.Model.IsDirty;

    internal void Reload()
    {
        _hwIoConfigView?.Reload();
    }

    internal void SetOnlineStatus(bool online)
    {
        _hwIoConfigView?.SetOnlineStatus(online);
    }

    /// <summary>
    /// Disposes the host first, then the view, then the designer container. The IsDisposed check
    /// makes repeated calls return early.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (IsDisposed)
        {
            return;
        }

        if (disposing)
        {
            if (elementHost != null)
            {
                elementHost.Dispose();
                elementHost.Parent = null;
                elementHost = null;
            }

            if (_hwIoConfigView != null)
            {
                _hwIoConfigView.Dispose();
                _hwIoConfigView = null;
            }

            if (components != null)
            {
                components.Dispose();
            }
        }

        base.Dispose(disposing);
    }
}
