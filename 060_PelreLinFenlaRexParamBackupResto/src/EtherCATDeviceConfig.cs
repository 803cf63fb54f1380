/*
 * Extends the base Device element with the EtherCAT vendor ID, product code and the two
 * compatibility options, and rebuilds an ECATTargetDevice from such an element. The enum options
 * are written as their names and parsed back with Enum.Parse. Missing elements fall back to
 * defaults, so a Device element written without them still loads.
 */
using System.Xml;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
  internal class EtherCATDeviceConfig : DeviceConfig
  {
    public override XmlNode CreateDeviceNode(string parFolderPath, XmlDocument configXml, ITargetDevice targetDevice)
    {
      var deviceNode = base.CreateDeviceNode(parFolderPath, configXml, targetDevice);
       var ecatDevice = targetDevice as IECATTargetDevice;
      AppendChild(deviceNode, configXml, VENDORID_ELEM_NAME, ecatDevice.VendorId);
      AppendChild(deviceNode, configXml, PRODUCTCODE_ELEM_NAME, ecatDevice.ProductCode);
      AppendChild(deviceNode, configXml, COMPATIBILITYCHECK_ELEM_NAME, ecatDevice.CompatibilityCheckMode.ToString());
      AppendChild(deviceNode, configXml, COMPATIBILITYSETTING_ELEM_NAME, ecatDevice.CompatibilitySetting.ToString());

      return deviceNode;
    }

    public override ITargetDevice CreateTargetDevice(string workingPath, XmlNode deviceNode, IParamMessageService messageService)
    {
      // The device is built before GetPath runs, because GetPath uses it to label any
      // hash-mismatch message.
      ECATTargetDevice targetDevice = new ECATTargetDevice(GetVendorId(deviceNode), GetProductCode(deviceNode), GetAddress(deviceNode));
      targetDevice.IsChecked = GetChecked(deviceNode);
      targetDevice.Path = GetPath(workingPath, targetDevice, deviceNode, messageService);
      targetDevice.IsChecked = GetChecked(deviceNode);
      targetDevice.CompatibilityCheckMode = GetCompatibilityCheck(deviceNode);
      targetDevice.CompatibilitySetting = GetCompatibilitySetting(deviceNode);
      return targetDevice;
    }

    protected virtual string GetVendorId(XmlNode deviceNode)
    {
      XmlNode vendorIdNode = deviceNode.SelectSingleNode(VENDORID_ELEM_NAME);
      if (vendorIdNode != null)
      {
        // A missing VendorId or ProductCode element yields an empty string rather than an error.
        return vendorIdNode.InnerXml;
      }
      return string.Empty;
    }

    protected virtual string GetProductCode(XmlNode deviceNode)
    {
      XmlNode productCodeNode = deviceNode.SelectSingleNode(PRODUCTCODE_ELEM_NAME);
      if (productCodeNode != null)
      {
        return productCodeNode.InnerXml;
      }
      return string.Empty;
    }

    protected virtual CompatibilityCheckMode GetCompatibilityCheck(XmlNode deviceNode)
    {
      XmlNode node = deviceNode.SelectSingleNode(COMPATIBILITYCHECK_ELEM_NAME);
      if (node == null)
      {
        return CompatibilityCheckMode.PARTIALLY_COMPATIBLE;
      }
      // Enum.Parse is case-sensitive here and throws on a name the enum does not define; a missing
      // element gives PARTIALLY_COMPATIBLE.
      return (CompatibilityCheckMode)System.Enum.Parse(typeof(CompatibilityCheckMode), node.InnerXml);
    }

    protected virtual CompatibilitySetting GetCompatibilitySetting(XmlNode deviceNode)
    {
      XmlNode node = deviceNode.SelectSingleNode(COMPATIBILITYSETTING_ELEM_NAME);
      if (node == null)
      {
        // A missing element gives IGNORE_NONE.
        return CompatibilitySetting.IGNORE_NONE;
      }
      return (CompatibilitySetting)System.Enum.Parse(typeof(CompatibilitySetting), node.InnerXml);
    }
    protected readonly string VENDORID_ELEM_NAME = "VendorId";
    protected readonly string PRODUCTCODE_ELEM_NAME = "ProductCode";
    protected readonly string COMPATIBILITYCHECK_ELEM_NAME = "CompatibilityCheck";
    protected readonly string COMPATIBILITYSETTING_ELEM_NAME = "CompatibilitySetting";
  }
}
