/*
 * Decides whether a device object is a controller of a given AX series, or any PLC, by combining a
 * lookup in the device property repository with a device-type comparison. IsSimulation counts a
 * device as simulated when the repository has no property entry for its identification, and the
 * other checks reject such a device unless checkSimulation is false. Each series-specific method
 * forwards to IsCompatibleController with a fixed series constant, and the one-argument overloads
 * always pass checkSimulation as true.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Devices.Interface;
using System.Runtime.CompilerServices;
using IDeviceObject = PELTELOR.ElreVia.DeviceObject.IDeviceObject;

#nullable enable
namespace PelreLin.FenlaRex.AXDeviceConfig
{
  public class AxDeviceConfigHelper
  {
    /// <summary>
    /// Protected, so the class can only be created through a derived class; every member here is
    /// static.
    /// </summary>
    protected AxDeviceConfigHelper()
    {
    }

    public static bool IsCompatibleAXCController(IDeviceObject? deviceObj)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AXC_DEVICE_SERIES);
    }

    public static bool IsCompatibleAXCController(IDeviceObject? deviceObj, bool checkSimulation)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, checkSimulation, DeviceTypeConstants.AXC_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX332Controller(IDeviceObject? deviceObj)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AX332_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX3Controller(IDeviceObject? deviceObj)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AX3_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX3Controller(IDeviceObject? deviceObj, bool checkSimulation)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, checkSimulation, DeviceTypeConstants.AX3_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX5Controller(IDeviceObject? deviceObj)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AX5_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX5Controller(IDeviceObject? deviceObj, bool checkSimulation)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, checkSimulation, DeviceTypeConstants.AX5_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX8Controller(IDeviceObject? deviceObj)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AX8_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX8Controller(IDeviceObject? deviceObj, bool checkSimulation)
    {
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, checkSimulation, DeviceTypeConstants.AX8_DEVICE_SERIES);
    }

    public static bool IsCompatibleAX8LinuxController(IDeviceObject? deviceObj)
    {
      // Matches if any of the three series matches; each call repeats the null, simulation and
      // type checks, so a simulated device fails all three.
      return AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AX8_LINUX_DEVICE_SERIES) || AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AX864_DEVICE_SERIES) || AxDeviceConfigHelper.IsCompatibleController(deviceObj, true, DeviceTypeConstants.AX8Basic_DEVICE_SERIES);
    }

    /// <summary>
    /// A null device gives false before any lookup. A device with no repository entry gives false
    /// only when checkSimulation is true; otherwise the type comparison alone decides.
    /// </summary>
    public static bool IsCompatibleController(IDeviceObject? deviceObj, bool checkSimulation, string deviceSeries)
    {
      if (deviceObj == null)
        return false;
      if (checkSimulation && AxDeviceConfigHelper.IsSimulation(deviceObj, out var _))
        return false;
      return APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObj, deviceSeries);
    }

    public static bool IsController(IDeviceObject? deviceObj)
    {
      return AxDeviceConfigHelper.IsController(deviceObj, true);
    }

    /// <summary>
    /// Needs a repository entry whose product type is Plc. With checkSimulation false, a device
    /// with no entry is not rejected early but must still pass the devProperty check.
    /// </summary>
    public static bool IsController(IDeviceObject? deviceObj, bool checkSimulation)
    {
      if (deviceObj == null)
        return false;
      // devProperty is filled by IsSimulation, which runs whether or not checkSimulation is set.
      IDiaDeviceProperty? devProperty = (IDiaDeviceProperty?) null;
      if (AxDeviceConfigHelper.IsSimulation(deviceObj, out devProperty) && checkSimulation)
        return false;
      return devProperty != null && devProperty.Id.ProductType == ProductType.Plc;
    }

    public static bool IsSimulation(IDeviceObject? deviceObj)
    {
      IDiaDeviceProperty? devProperty;
      return AxDeviceConfigHelper.IsSimulation(deviceObj, out devProperty);
    }

    /// <summary>
    /// Simulation is the inverse of a successful GetDeviceProperty lookup, so a device whose
    /// identification the repository cannot find counts as simulated. A null device is reported as
    /// not simulated, with devProperty left null.
    /// </summary>
    internal static bool IsSimulation(IDeviceObject? deviceObj, out IDiaDeviceProperty? devProperty)
    {
      devProperty = (IDiaDeviceProperty?) null;
      if (deviceObj == null)
        return false;
      return !APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceObj.DeviceIdentification, out devProperty);
    }
  }
}
