using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.ComMasterSlave;
using Xunit;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>Job: the data and initialisation channels of a remote slave, stored with the device.</summary>
    public class ChannelTests
    {
        /// <summary>The channel page's parameter service of a serial slave (the page's way: its services by type guid, the slave's remote device types).</summary>
        internal static ComMasterSlaveParamService Service(ModbusProject project, Guid slave, uint firstId)
        {
            var service = new ComMasterSlaveParamService(firstId);
            Assert.True(service.Initialize(project.Frame(slave)));
            return service;
        }

        internal static ModbusChannelModel Channel(string stName, FCAccessType accessType, uint offset, int length, uint paramId = 10000) =>
            new ModbusChannelModel(new ModbusChannelItem
            {
                ParamID = paramId, ChannelName = stName, AccessType = accessType, IsChannelEnabled = true,
                ReadOffset = offset, ReadLength = length, WriteOffset = offset, WriteLength = length
            });

        [Fact]
        public void SerialSlaveChannels_AreStoredWithTheDevice_WithTheirIOMapping_AndLoadedAgain()
        {
            var project = new ModbusProject();
            Guid master = project.Add(ModbusProject.ComMaster, "COM master");
            Guid slave = project.Add(ModbusProject.ComSlave, "Slave", master);
            var service = Service(project, slave, ChannelConstants.PARAM_ID_FIRST_ITEM_ID);
            IDeviceType deviceType = service.GetDeviceType();
            Assert.Equal(ModbusProject.STANDARD_DEVICE, deviceType.DevType);

            IConnector connector = project.Connector(slave, 1);
            Assert.True(service.ChannelService.CreateSlaveChannel(connector, Channel("Temperatures", FCAccessType.ReadHoldingRegisters, 0x10, 4), deviceType));
            Assert.True(service.ChannelService.CreateSlaveChannel(connector, Channel("Valves", FCAccessType.WriteMultipleCoils, 0x20, 10, 10001), deviceType));

            var loaded = service.ChannelService.LoadSlaveChannels(project.Connector(slave, 1));
            Assert.Equal(new[] { "Temperatures", "Valves" }, loaded.Select(c => c.ChannelName));
            Assert.Equal(FCAccessType.ReadHoldingRegisters, loaded[0].AccessType);
            Assert.Equal((0x10u, 4), (loaded[0].ReadOffset, loaded[0].ReadLength));
            IParameter input = connector.HostParameterSet.GetParameter(30001);
            IParameter output = connector.HostParameterSet.GetParameter(30005);
            Assert.Equal("std:ARRAY[0..3] OF WORD", ((IDataElement2)input).BaseType);
            Assert.Equal("std:ARRAY[0..1] OF BYTE", ((IDataElement2)output).BaseType);
            Assert.True(service.ChannelService.IsLegalChannel(loaded.ToList(), deviceType));
        }
    }
}
