/*
 * Shows two unsigned numeric fields for host parameters 2000 and 2002 of the device connector with
 * ID 2, and writes them back on save. On load it finds that connector, parses both parameter
 * strings with invariant culture into the two controls, and only then subscribes to their change
 * events, so filling them does not count as an edit. The first edit marks the editor page as
 * changed and sets a dirty flag, Save copies the values to a given connector and clears the flag,
 * and Dispose unsubscribes.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher.EIPScanner;

/// <summary>
///     Interaction logic for ScannerConfigControl.xaml.
/// </summary>
public partial class ScannerConfigControl : UserControl, IEIPScannerControl
{
    private const uint VENDER_CODE_PARAM_ID = 2000;
    private const uint PRODUCT_CODE_PARAM_ID = 2002;
    private const int CONNECTOR_ID = 2;

    private readonly IDeviceObject _devObj;
    private readonly IEditorPage _scannerPage;
    private bool _changed;

    public ScannerConfigControl(IDeviceObject devObj, IEditorPage scannerPage)
    {
        _scannerPage = scannerPage;
        _devObj = devObj;

        InitializeComponent();

        Loaded += ScannerConfigControl_Loaded;
    }

    private void ScannerConfigControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Initial graphical objects
        IConnector pnpConnector = null;
        // The loop does not break, so if several connectors share ID 2 the last one is used.
        foreach (IConnector connector in _devObj.Connectors)
        {
            if (connector.ConnectorId == CONNECTOR_ID)
            {
                pnpConnector = connector;
            }
        }

        // When the connector or either parameter is missing, no handlers are attached, so edits
        // never set the dirty flag and Save does nothing.
        if (pnpConnector == null)
        {
            return;
        }

        IParameter vendorCodeParameter = pnpConnector.HostParameterSet.GetParameter(VENDER_CODE_PARAM_ID);
        IParameter productCodeParameter = pnpConnector.HostParameterSet.GetParameter(PRODUCT_CODE_PARAM_ID);

        if (vendorCodeParameter == null || productCodeParameter == null)
        {
            return;
        }

        // uint.Parse throws if a stored value is not a non-negative integer that fits in a uint.
        vendorCodeControl.Value =
            uint.Parse(vendorCodeParameter.Value, CultureInfo.InvariantCulture);
        productCodeControl.Value =
            uint.Parse(productCodeParameter.Value, CultureInfo.InvariantCulture);

        vendorCodeControl.ValueChanged += ValueChanged;
        productCodeControl.ValueChanged += ValueChanged;
    }

    private void ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The page is notified only on the first edit after load or a completed save; later edits
        // just keep the flag set.
        if (!_changed)
        {
            Reflection.InvokePrivateMethod(_scannerPage, "SetProjectChange");
        }

        _changed = true;
    }

    #region IEIPScannerControl Members

    /// <summary>
    /// Writes to the connector passed in, not the one read at load, and only when something was
    /// edited.
    /// </summary>
    public void Save(IConnector connectorToModify)
    {
        if (!_changed)
        {
            return;
        }

        if (connectorToModify == null)
        {
            return;
        }

        IParameter vendorCodeParameter = connectorToModify.HostParameterSet.GetParameter(
            VENDER_CODE_PARAM_ID);
        IParameter productCodeParameter = connectorToModify.HostParameterSet.GetParameter(
            PRODUCT_CODE_PARAM_ID);

        if (vendorCodeParameter == null || productCodeParameter == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(vendorCodeControl.Value.ToString()))
        {
            vendorCodeParameter.Value = vendorCodeControl.Value.ToString();
        }
        else
        {
            vendorCodeControl.Value =
                uint.Parse(vendorCodeParameter.Value, CultureInfo.InvariantCulture);
        }

        if (!string.IsNullOrEmpty(productCodeControl.Value.ToString()))
        {
            productCodeParameter.Value = productCodeControl.Value.ToString();
        }
        else
        {
            productCodeControl.Value =
                uint.Parse(productCodeParameter.Value, CultureInfo.InvariantCulture);
        }

        // Reached only when both parameters exist; the earlier returns leave the flag set so a
        // later Save writes again.
        _changed = false;
    }

    #endregion

    #region IDisposable Support

    private bool disposedValue;

    protected virtual void Dispose(bool disposing)
    {
        // Guards against unsubscribing twice when Dispose is called more than once.
        if (!disposedValue)
        {
            if (disposing)
            {
                vendorCodeControl.ValueChanged -= ValueChanged;
                productCodeControl.ValueChanged -= ValueChanged;
            }

            disposedValue = true;
        }
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
