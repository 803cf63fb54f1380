/*
 * Turns numeric device type codes into colon-separated display names, and resolves a device
 * identification object to the same kind of name. The integer overload is one switch whose labels
 * come from several enums, one loose constant and a few literal ranges, with "Unknown" for
 * everything else. The object overload first checks two module ids under two type values.
 * Otherwise it hands the object's Type to the integer overload. The class holds no data beyond its
 * one shared instance, so the methods can be called in any order.
 */
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>
    /// Neither method reads or writes any field, so the single shared instance can serve any number
    /// of callers at once.
    /// </summary>
    public class DeviceTypeTranslater : IDeviceTypeTranslater, IUtility
    {
        /// <summary>
        /// The static field initializer creates this the first time the class is used, and the
        /// runtime runs that initializer once, so every caller of Instance gets the same object.
        /// </summary>
        private static DeviceTypeTranslater instance = new DeviceTypeTranslater();

        /// <summary>
        /// Private, so Instance is the only way to reach an object of this class.
        /// </summary>
        private DeviceTypeTranslater()
        {
        }

        /// <summary>
        /// Gets the instance of DeviceTypeTranslater.
        /// </summary>
        public static IDeviceTypeTranslater Instance
        {
            // Returned through the IDeviceTypeTranslater interface, so callers reach the object
            // only through that contract.
            get { return DeviceTypeTranslater.instance; }
        }

        /// <summary>
        /// Gets the visible type name.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The visible name of the type.</returns>
        public string GetVisibleTypeName(int type)
        {
            // Every label is cast to int, so members of DIADeviceType, DeviceType, Standard and
            // the EIPLocalAdapter constant all share one value space. C# rejects a switch with two
            // equal labels at compile time, so a new entry whose value matches any existing label,
            // including the literal ranges below, will not build. The order of the cases does not
            // change the result, since at most one label can match.
            switch (type)
            {
                // Entries from the DIADeviceType enum. The built-in IO name returned below is also
                // what the object overload returns for its two special module ids.
                case (int)CmpDeviceType.DIADeviceType.DeltaBus:
                    return "Delta:DeltaBus";
                case (int)CmpDeviceType.DIADeviceType.DeltaCOM_L1:
                    return "Delta:ModbusCom";
                case (int)CmpDeviceType.DIADeviceType.DeltaI_O:
                    return "Delta:BuiltInIO";

                // These have the same trailing segments as the ModbusTCP entries from DeviceType
                // further down and differ from them only in the leading segment.
                case (int)CmpDeviceType.DIADeviceType.DeltaModbusTCPSlaveDevice:
                    return "Delta:Modbus:TCP:Slave:Device";
                case (int)CmpDeviceType.DIADeviceType.DeltaModbusTCPMaster:
                    return "Delta:Modbus:TCP:Master";
                case (int)CmpDeviceType.DIADeviceType.DeltaModbusTCPSlave:
                    return "Delta:Modbus:TCP:Slave";

                // From here most names come from the nested DeviceType enum, grouped by bus or
                // protocol, with the protocol as the first segment and the role after it.
                case (int)CmpDeviceType.DeviceType.CAN:
                    return "CAN:BUS";
                case (int)CmpDeviceType.DeviceType.CANopenMaster:
                    return "CANopen:Manager";
                case (int)CmpDeviceType.DeviceType.CANopenSlave:
                    return "CANopen:Local:Device";
                case (int)CmpDeviceType.DeviceType.CANopenRemoteDevice:
                    return "CANopen:Remote:Device";
                case (int)CmpDeviceType.DeviceType.CANopenModule:
                    return "CANopen:Module";
                // Safety variants put a Safety segment right after the protocol instead of at the
                // end.
                case (int)CmpDeviceType.DeviceType.CANopenRemoteSafetyDevice:
                    return "CANopen:Safety:Remote:Device";
                case (int)CmpDeviceType.DeviceType.CANopenSafetyLocalDevice:
                    return "CANopen:Safety:Local:Device";
                case (int)CmpDeviceType.DeviceType.CMSMaster:
                    return "CMS:Master";
                case (int)CmpDeviceType.DeviceType.CMSSlave:
                    return "CMS:Slave";
                case (int)CmpDeviceType.DeviceType.J1939Manager:
                    return "J1939:Manager";
                case (int)CmpDeviceType.DeviceType.J1939ECU:
                    return "J1939:ECU";
                case (int)CmpDeviceType.DeviceType.ProfiBusDPMaster:
                    return "Profibus:DP:Master";
                case (int)CmpDeviceType.DeviceType.ProfiBusDPSlave:
                    return "Profibus:DP:Slave";
                case (int)CmpDeviceType.DeviceType.ProfiBusDPSlaveDevice:
                    return "Profibus:DP:Device";
                // The two kernel members map to names for a link from a slave to a module master
                // or module slave. The member named DPSKernel gives the Master name and DPKernel
                // gives the Slave name.
                case (int)CmpDeviceType.DeviceType.ProfiBusDPSlaveDevice_DPSKernel:
                    return "Profibus:DP:Slave:To:Module:Master";
                case (int)CmpDeviceType.DeviceType.ProfiBusDPSlave_DPKernel:
                    return "Profibus:DP:Slave:To:Module:Slave";
                case (int)CmpDeviceType.DeviceType.ProfiBusDPSlave_ModuleDevice:
                    return "Profibus:DP:Device:Module";
                case (int)CmpDeviceType.DeviceType.DeviceNetCANBus:
                    return "DeviceNet:CANBus";
                case (int)CmpDeviceType.DeviceType.DeviceNetMaster:
                    return "DeviceNet:Master";
                case (int)CmpDeviceType.DeviceType.DeviceNetSlave:
                    return "DeviceNet:Slave";
                case (int)CmpDeviceType.DeviceType.DeviceNetDevice:
                    return "DeviceNet:Device";
                case (int)CmpDeviceType.DeviceType.EthercatMaster:
                    return "Ethercat:Master";
                case (int)CmpDeviceType.DeviceType.EthercatSlave:
                    return "Ethercat:Slave";
                case (int)CmpDeviceType.DeviceType.EthercatDevice:
                    return "Ethercat:Device";
                case (int)CmpDeviceType.DeviceType.EthercatModuleParentConnector:
                    return "Ethercat:Module:Parent:Connector";
                case (int)CmpDeviceType.DeviceType.EthercatModule:
                    return "Ethercat:K-Bus:Module";
                case (int)CmpDeviceType.DeviceType.SercosMaster:
                    return "SercosIII:Master";
                case (int)CmpDeviceType.DeviceType.SercosSlave:
                    return "SercosIII:Slave";
                case (int)CmpDeviceType.DeviceType.SercosModule:
                    return "SercosIII:Module";
                case (int)CmpDeviceType.DeviceType.SercosSafetyModule:
                    return "SercosIII:Module:Safety";
                case (int)CmpDeviceType.DeviceType.SercosSlaveModuleConnector:
                    return "SercosIII:Slave:Connector:to:Module";
                case (int)CmpDeviceType.DeviceType.SercosDevice:
                    return "SercosIII:Device";
                case (int)CmpDeviceType.DeviceType.ProfinetIOController:
                    return "ProfiNet:IO:Master";
                case (int)CmpDeviceType.DeviceType.ProfinetIODevice:
                    return "ProfiNet:IO:Slave";
                case (int)CmpDeviceType.DeviceType.ProfinetIOModule:
                    return "ProfiNet:IO:Module";
                case (int)CmpDeviceType.DeviceType.ProfinetIODevice_Device:
                    return "ProfiNet:IO:Device";
                case (int)CmpDeviceType.DeviceType.ProfinetIOSubmodule:
                    return "ProfiNet:IO:Submodule";
                case (int)CmpDeviceType.DeviceType.ProfinetIOEthernet:
                    return "ProfiNet:IO:Ethernet";
                case (int)CmpDeviceType.DeviceType.ProfinetIODevice_Submodule:
                    return "ProfiNet:IO:Device:Submodule";
                case (int)CmpDeviceType.DeviceType.ProfinetIOModule_Device:
                    return "ProfiNet:IO:Device:Module";
                // ModbusTCP_Device ends in Slave:Device, matching the DIADeviceType entry above
                // except for the leading segment.
                case (int)CmpDeviceType.DeviceType.ModbusTCP_Device:
                    return "Modbus:TCP:Slave:Device";
                case (int)CmpDeviceType.DeviceType.ModbusTCPMaster:
                    return "Modbus:TCP:Master";
                case (int)CmpDeviceType.DeviceType.ModbusTCPSlave:
                    return "Modbus:TCP:Slave";
                // Serial Modbus entries spell out which side each member connects to, such as
                // master to port or serial slave to TCP slave.
                case (int)CmpDeviceType.DeviceType.ModbusMaster:
                    return "Modbus:Serial:Master";
                case (int)CmpDeviceType.DeviceType.ModbusSlave:
                    return "Modbus:Serial:Slave:to:Master";
                case (int)CmpDeviceType.DeviceType.ModbusPort:
                    return "Modbus:Serial:Port";
                case (int)CmpDeviceType.DeviceType.ModbusMaster_Port:
                    return "Modbus:Serial:Master:to:Port";
                case (int)CmpDeviceType.DeviceType.ModbusSlave_TCPSlave:
                    return "Modbus:Serial:Slave:to:TCP:Slave";
                case (int)CmpDeviceType.DeviceType.EIP_Scanner:
                    return "EtherNet/IP:Scanner";
                case (int)CmpDeviceType.DeviceType.EIP_Device:
                    return "EtherNet/IP:Remote:Adapter";
                case (int)CmpDeviceType.DeviceType.EIP_Module:
                    return "EtherNet/IP:Module";
                case (int)CmpDeviceType.DeviceType.EIP_ModuleDevice:
                    return "EtherNet/IP:Ethernet:Adapter";
                case (int)CmpDeviceType.DeviceType.EthernetAdapter:
                    return "Ethernet:Adapter";
                // Unlike its neighbours, this label is a constant directly on CmpDeviceType rather
                // than a member of the nested DeviceType enum. Its int value still has to differ
                // from every other label.
                case (int)CmpDeviceType.EIPLocalAdapter:
                    return "EtherNet/IP:Local:Adapter";
                case (int)CmpDeviceType.DeviceType.ASIMaster:
                    return "ASI:Master";
                case (int)CmpDeviceType.DeviceType.ASISlave:
                    return "ASI:Slave";
                case (int)CmpDeviceType.DeviceType.SoftIOMaster:
                    return "SoftIO:Master";
                case (int)CmpDeviceType.DeviceType.SoftIOSlave:
                    return "SoftIO:Slave";
                case (int)CmpDeviceType.DeviceType.GenericLogicalDevice:
                    return "Generic:logical:Device";
                case (int)CmpDeviceType.DeviceType.GenericLogicalDeviceEx:
                    return "Generated:logical:Device";
                // These two come from DIADeviceType again and sit among the generic logical
                // devices. GenericLogicalDeviceEx above gets Generated rather than Generic as its
                // first segment.
                case (int)CmpDeviceType.DIADeviceType.LogicalDeviceGVL:
                    return "Logical:GVL:Device";
                case (int)CmpDeviceType.DIADeviceType.LogicalDeviceSafetyNVL:
                    return "Safety:NVL:Device";
                case (int)CmpDeviceType.DeviceType.IOLinkMaster:
                    return "IO-Link:Master";
                // The two IO-Link device members differ only in the suffix after the underscore in
                // the returned name.
                case (int)CmpDeviceType.DeviceType.IOLinkDevice:
                    return "IO-Link:Device_V101";
                case (int)CmpDeviceType.DeviceType.IOLinkDeviceEx:
                    return "IO-Link:Device_V11";
                case (int)CmpDeviceType.DeviceType.IOLinkStandardInOut:
                    return "IO-Link:Standard:IN-OUT";
                case (int)CmpDeviceType.DeviceType.SIL2IOUnsafeBridge:
                    return "SIL2:IO:Unsafe:Bridge";
                case (int)CmpDeviceType.DeviceType.SIL2IOUnsafeBridgeChild:
                    return "SIL2:IO:Unsafe:Bridge:Child";
                case (int)CmpDeviceType.DeviceType.BACnetServer:
                    return "BACnet:Server";
                case (int)CmpDeviceType.DeviceType.BACnetObject:
                    return "BACnet:Object";
                case (int)CmpDeviceType.DeviceType.BACnetClient:
                    return "BACnet:Client";
                case (int)CmpDeviceType.DeviceType.DHCPServer:
                    return "DHCP:Server";
                // Returns a single segment with no colon. So do a few others, such as the GPIO
                // entry, Training Model (which also uses a space) and some Standard entries at the
                // end.
                case (int)CmpDeviceType.DeviceType.KNXTCPSlaveNode:
                    return "KNX";
                case (int)CmpDeviceType.DeviceType.PciConnectorParent:
                    return "PCI:Connector:Parent";
                case (int)CmpDeviceType.DeviceType.PciConnectorChild:
                    return "PCI:Connector:Child";
                case (int)CmpDeviceType.DeviceType.PFCx00Parent:
                    return "PFCx00:Parent";
                case (int)CmpDeviceType.DeviceType.PFCx00Child:
                    return "PFCx00:Child";
                case (int)CmpDeviceType.DeviceType.PLCNextParent:
                    return "PLXNext:Parent";
                case (int)CmpDeviceType.DeviceType.PLCNextChild:
                    return "PLXNext:Child";
                case (int)CmpDeviceType.DeviceType.EmbeddedI2CMaster:
                    return "I2C:master";
                case (int)CmpDeviceType.DeviceType.EmbeddedSPIMaster:
                    return "SPI:master";
                case (int)CmpDeviceType.DeviceType.Embedded1WireMaster:
                    return "1-wire:master";
                case (int)CmpDeviceType.DeviceType.EmbeddedI2CDevice:
                    return "I2C:device";
                case (int)CmpDeviceType.DeviceType.EmbeddedSPIDevice:
                    return "SPI:device";
                case (int)CmpDeviceType.DeviceType.EmbeddedCameraIF:
                    return "local:Camerainterface";
                case (int)CmpDeviceType.DeviceType.Embedded1WireDevice:
                    return "1-wire:device";
                case (int)CmpDeviceType.DeviceType.EmbeddedGpioModule:
                    return "GPIOs";
                case (int)CmpDeviceType.DeviceType.TrainingModel:
                    return "Training Model";
                // IEC61850 entries: two named members, then three literal ranges, then the
                // per-node members.
                case (int)CmpDeviceType.DeviceType.IEC61850Server:
                    return "IEC61850:Server";
                case (int)CmpDeviceType.DeviceType.IEC61850Parent:
                    return "IEC61850:Server:Parent";
                // Literal codes 514 to 543 inclusive, thirty values, all share one name; for
                // example, a type of 530 returns IEC61850:Control:Blocks. Because these are bare
                // numbers, any enum member later given a value in this range would collide with
                // them and stop the build.
                case 514:
                case 515:
                case 516:
                case 517:
                case 518:
                case 519:
                case 520:
                case 521:
                case 522:
                case 523:
                case 524:
                case 525:
                case 526:
                case 527:
                case 528:
                case 529:
                case 530:
                case 531:
                case 532:
                case 533:
                case 534:
                case 535:
                case 536:
                case 537:
                case 538:
                case 539:
                case 540:
                case 541:
                case 542:
                case 543:
                    return "IEC61850:Control:Blocks";
                // Sixteen literal codes, 560 to 575, map to the logical device name. Codes 544 to
                // 559 are not listed, so they fall to default unless some enum label has one of
                // those values.
                case 560:
                case 561:
                case 562:
                case 563:
                case 564:
                case 565:
                case 566:
                case 567:
                case 568:
                case 569:
                case 570:
                case 571:
                case 572:
                case 573:
                case 574:
                case 575:
                    return "IEC61850:Logical:Device";
                // The next sixteen, 576 to 591, map to the logical node name. For example, 576 and
                // 591 both return it, while 592 is decided by the remaining labels or by default.
                case 576:
                case 577:
                case 578:
                case 579:
                case 580:
                case 581:
                case 582:
                case 583:
                case 584:
                case 585:
                case 586:
                case 587:
                case 588:
                case 589:
                case 590:
                case 591:
                    return "IEC61850:Logical:Node";
                // Named members again, one per kind of container node.
                case (int)CmpDeviceType.DeviceType.IEC61850DataSetsNode:
                    return "IEC61850:Data:Sets:Node";
                case (int)CmpDeviceType.DeviceType.IEC61850ReportControlBlocksNode:
                    return "IEC61850:Report:Control:Blocks:Node";
                case (int)CmpDeviceType.DeviceType.IEC61850LogControlBlocksNode:
                    return "IEC61850:Log:Control:Blocks:Node";
                case (int)CmpDeviceType.DeviceType.IEC61850GooseControlBlocksNode:
                    return "IEC61850:GOOSE:Control:Blocks:Node";
                case (int)CmpDeviceType.DeviceType.IEC61850SampledValueControlNode:
                    return "IEC61850:Sampled:Value:Control:Node";
                case (int)CmpDeviceType.DeviceType.SafetyProIOMaster:
                    return "SafetySP:IO:Master";
                case (int)CmpDeviceType.DeviceType.SafetyProIPSlave:
                    return "SafetySP:IP:Slave";
                // Motion entries: base axis kinds by bus, then encoders, lighter variants, the
                // logical axis and the drive pool.
                case (int)CmpDeviceType.DeviceType.IecMotion:
                    return "SoftMotion:general";
                case (int)CmpDeviceType.DeviceType.IecMotionPosControl:
                    return "SoftMotion:PosControl";
                case (int)CmpDeviceType.DeviceType.IecMotionByCAN:
                    return "SoftMotion:CAN";
                case (int)CmpDeviceType.DeviceType.IecMotionByEtherCAT:
                    return "SoftMotion:EtherCAT";
                case (int)CmpDeviceType.DeviceType.IecMotionByReserved:
                    return "SoftMotion:reserved";
                case (int)CmpDeviceType.DeviceType.IecMotionBySpecific:
                    return "SoftMotion:Specific";
                case (int)CmpDeviceType.DeviceType.IecMotionBySercosIII:
                    return "SoftMotion:SercosIII";
                case (int)CmpDeviceType.DeviceType.IecEncoder:
                    return "SoftMotion:freeEncoder";
                case (int)CmpDeviceType.DeviceType.IecEncoderFix:
                    return "SoftMotion:fixEncoder";
                case (int)CmpDeviceType.DeviceType.IecEncoder_ByCAN:
                    return "SoftMotion:Encoder:CAN";
                case (int)CmpDeviceType.DeviceType.IecEncoder_ByECAT:
                    return "SoftMotion:Encoder:EtherCAT";
                case (int)CmpDeviceType.DeviceType.IecEncoder_BySpecific:
                    return "SoftMotion:Encoder:Specific";
                case (int)CmpDeviceType.DeviceType.IecMotionLight_ByCAN:
                    return "SoftMotionLight:CAN";
                case (int)CmpDeviceType.DeviceType.IecMotionLight_ByECAT:
                    return "SoftMotionLight:EtherCAT";
                case (int)CmpDeviceType.DeviceType.IecMotion_LogicalAxis:
                    return "SoftMotion:Logical:Axis";
                case (int)CmpDeviceType.DeviceType.IecMotion_DrivePool:
                    return "SoftMotion:DrivePool";
                case (int)CmpDeviceType.DeviceType.IEC_TARGET_SOFTVISION_CAMERADEVICE:
                    return "SoftVision:camera:device";
                case (int)CmpDeviceType.DeviceType.GameControllerDevice:
                    return "USB:game:controller";
                case (int)CmpDeviceType.DeviceType.FDTCommunication:
                    return "FDT:Communication:DTM";
                case (int)CmpDeviceType.DeviceType.FDTGateway:
                    return "FDT:Gateway:DTM";
                case (int)CmpDeviceType.DeviceType.FDTDevice:
                    return "FDT:Device:DTM";
                // Labels from the separate Standard enum. The cast puts them in the same int
                // space, so their values must differ from every DeviceType and DIADeviceType
                // label.
                case (int)Standard.SafetyControls:
                    return "Safetycontrols";
                case (int)Standard.Drives:
                    return "Drives";
                case (int)Standard.ProgrammableDevices:
                    return "Programmable:Devices";
                case (int)Standard.HMIs:
                    return "HMIs";
                // ES9x3 is also one of the two types the object overload checks before it comes
                // here. That overload returns this name for ES9x3 devices whose module id is not
                // one of its two listed ids.
                case (int)Standard.ES9x3:
                    return "3S:SoftMotion:Controller";
                case (int)Standard.DS9x3:
                    return "3S:Gateway";
                // Any code with no label, including negative values and zero unless an enum member
                // has that value, yields the fixed text Unknown, so the method never returns null.
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Gets the visible name from IDeviceIdentification.
        /// It is a workaround for ELREVIA doesn't provide a unique type id 
        /// for each controller type.
        /// </summary>
        /// <param name="deviceId">The IDeviceIdentification interface of device.</param>
        /// <returns>The visible name of the type.</returns>
        public string GetVisibleTypeName(IDeviceIdentification deviceId)
        {
            // The as operator gives null when the object does not implement IModuleIdentification,
            // which skips the module id check. A null deviceId also gives null here and then
            // throws NullReferenceException when Type is read at the fallback.
            IModuleIdentification moduleId = deviceId as IModuleIdentification;

            if (moduleId != null)
            {
                // Only two type values get the module id check: Standard.ES9x3 and the literal
                // 4096. All other types go straight to the integer switch.
                if (moduleId.Type == (int)Standard.ES9x3 ||
                    moduleId.Type == 4096)
                {
                    // Either of two exact module id strings gives the built-in IO name, the same
                    // text the switch returns for DIADeviceType.DeltaI_O. For example, Type ES9x3
                    // with module id 385320785 returns Delta:BuiltInIO, while ES9x3 with any other
                    // id falls through and gets the switch's ES9x3 name.
                    if (moduleId.ModuleId.Equals("385320784"))
                    {
                        return "Delta:BuiltInIO";
                    }
                    else if (moduleId.ModuleId.Equals("385320785"))
                    {
                        return "Delta:BuiltInIO";
                    }
                }
            }

            // Every case not caught above looks up the object's Type like any other integer. A
            // module id match is therefore the only way this overload's result can differ from
            // calling the integer overload directly.
            return GetVisibleTypeName(deviceId.Type);
            
        }
    }
}
