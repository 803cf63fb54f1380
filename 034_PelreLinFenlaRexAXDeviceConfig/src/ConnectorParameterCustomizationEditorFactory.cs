/*
 * Supplies the connector editor for a single device, identified by type 40000 and ID "16F7 8320",
 * by reusing the platform's standard connector parameter editor.
 */
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

#nullable disable
namespace PelreLin.FenlaRex.AXDeviceConfig
{
  [TypeGuid("{18AF0B5C-F1B4-470A-A8A8-67FF9E734095}")]
  public class ConnectorParameterCustomizationEditorFactory : IConnectorEditorFactory
  {
    private const int DeviceType = 40000;
    private const string DeviceID = "16F7 8320";
    private const int GENERIC_PAGE_ORDER = -1;
    private const int PARAMETERS_PAGE_ORDER = 1;

    /// <summary>
    /// Returns 1 for that device with a non-null connector and -1 otherwise, so the factory is
    /// chosen only for this device.
    /// </summary>
    public int GetMatch(IDeviceObject deviceObject, IConnector connector)
    {
      if (deviceObject == null || connector == null || !APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject.DeviceIdentification, 40000, "16F7 8320"))
        return -1;
      return 1;
    }

    /// <summary>
    /// Repeats GetMatch's check and returns null on a mismatch; otherwise the parameter filter goes
    /// unchanged to the standard editor.
    /// </summary>
    public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
    {
      if (deviceObject == null || connector == null || !APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject.DeviceIdentification, 40000, "16F7 8320"))
        return (IConnectorEditor) null;
      return APEnvironment.CreateConnectorParameterEditorFactory().Create(deviceObject, connector, paramFilter);
    }
  }
}
