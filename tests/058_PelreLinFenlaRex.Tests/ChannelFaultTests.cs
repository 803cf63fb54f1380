using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using Xunit;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>Rules of the slave channels (their parameters, order, limits and initialisation values).</summary>
    public class ChannelFaultTests
    {
        class Slave
        {
            internal readonly ModbusProject Project = new ModbusProject();
            internal readonly Guid Device;
            internal readonly ComMasterSlave.ComMasterSlaveParamService Service;
            internal readonly IDeviceType DeviceType;

            internal Slave()
            {
                Guid master = Project.Add(ModbusProject.ComMaster, "COM master");
                Device = Project.Add(ModbusProject.ComSlave, "Slave", master);
                Service = ChannelTests.Service(Project, Device, ChannelConstants.PARAM_ID_FIRST_ITEM_ID);
                DeviceType = Service.GetDeviceType();
            }

            internal IConnector Connector => Project.Connector(Device, 1);
            internal bool Has(long id) => Connector.HostParameterSet.Contains(id);
        }

        [Fact]
        public void MovingAChannel_TakesItsIOParameters_AndRemovingOne_RemovesThem()
        {
            var slave = new Slave();
            IChannelService channels = slave.Service.ChannelService;
            channels.CreateSlaveChannel(slave.Connector, ChannelTests.Channel("A", FCAccessType.ReadHoldingRegisters, 0, 2), slave.DeviceType);
            channels.CreateSlaveChannel(slave.Connector, ChannelTests.Channel("B", FCAccessType.WriteMultipleRegisters, 0, 3, 10001), slave.DeviceType);

            channels.MoveChannel(slave.Connector, 10000, 10001);
            Assert.Equal(new[] { "B", "A" }, channels.LoadSlaveChannels(slave.Connector).Select(c => c.ChannelName));
            Assert.Equal("std:ARRAY[0..2] OF WORD", ((IDataElement2)slave.Connector.HostParameterSet.GetParameter(30002)).BaseType);
            Assert.Equal("std:ARRAY[0..1] OF WORD", ((IDataElement2)slave.Connector.HostParameterSet.GetParameter(30004)).BaseType);

            channels.RemoveChannelParameters(slave.Connector, channels.LoadSlaveChannels(slave.Connector).First());
            Assert.False(slave.Has(10000) || slave.Has(30002));
            Assert.True(slave.Has(10001) && slave.Has(30004));
        }

        [Fact]
        public void ChangingAReadChannelToAWriteOne_ReplacesItsInputByAnOutput()
        {
            var slave = new Slave();
            IChannelService channels = slave.Service.ChannelService;
            channels.CreateSlaveChannel(slave.Connector, ChannelTests.Channel("A", FCAccessType.ReadHoldingRegisters, 0, 2), slave.DeviceType);

            channels.UpdateSlaveChannel(slave.Connector, ChannelTests.Channel("A", FCAccessType.WriteMultipleCoils, 0, 9), slave.DeviceType);
            Assert.False(slave.Has(30001));
            Assert.Equal("std:ARRAY[0..1] OF BYTE", ((IDataElement2)slave.Connector.HostParameterSet.GetParameter(30002)).BaseType);
            Assert.Equal(FCAccessType.WriteMultipleCoils, channels.LoadSlaveChannels(slave.Connector).Single().AccessType);
        }

        [Fact]
        public void LengtheningAReadChannel_KeepsTheManualAddressOfItsInput()
        {
            var slave = new Slave();
            IChannelService channels = slave.Service.ChannelService;
            channels.CreateSlaveChannel(slave.Connector, ChannelTests.Channel("A", FCAccessType.ReadHoldingRegisters, 0, 2), slave.DeviceType);
            IIoMapping mapping = ((IDataElement)slave.Connector.HostParameterSet.GetParameter(30001)).IoMapping;
            mapping.AutomaticIecAddress = false;
            mapping.IecAddress = "%IW100";

            channels.UpdateSlaveChannel(slave.Connector, ChannelTests.Channel("A", FCAccessType.ReadHoldingRegisters, 0, 4), slave.DeviceType);
            var input = (IDataElement2)slave.Connector.HostParameterSet.GetParameter(30001);
            Assert.Equal("std:ARRAY[0..3] OF WORD", input.BaseType);
            Assert.Equal((false, "%IW100"), (input.IoMapping.AutomaticIecAddress, input.IoMapping.IecAddress));
        }

        [Fact]
        public void ChannelsBeyondTheDevicesLimits_AreIllegal_AndReportedByTheCompileCheck()
        {
            var slave = new Slave();
            IChannelService channels = slave.Service.ChannelService;
            var tooLong = ChannelTests.Channel("Long", FCAccessType.ReadHoldingRegisters, 0, 126);
            channels.CreateSlaveChannel(slave.Connector, tooLong, slave.DeviceType);

            Assert.False(channels.IsLegalChannel(new List<IModbusChannelItem> { tooLong }, slave.DeviceType));
            Assert.True(channels.IsLegalChannel(new List<IModbusChannelItem> { ChannelTests.Channel("Short", FCAccessType.ReadHoldingRegisters, 0, 125) }, slave.DeviceType));
            var messages = Validators.Validate(slave.Project.Read(slave.Device), out bool valid);
            Assert.False(valid);
            Assert.Equal("Channel 'Long': invalid read length 126", Assert.Single(messages).Text);
        }

        [Fact]
        public void InitChannels_AreStored_AndAnInitValueBeyondTheCoilsRange_IsIllegal()
        {
            var slave = new Slave();
            IInitChannelService init = slave.Service.InitChannelService;
            Assert.True(init.CreateSlaveInitChannel(slave.Connector, new ModbusChannelInitItem { AccessType = FCAccessType.WriteSingleCoil, WriteOffset = 0x20, DefaultValue = 2 }));

            IModbusChannelInitItem loaded = init.LoadSlaveInitChannels(slave.Connector).Single();
            Assert.Equal((FCAccessType.WriteSingleCoil, 0x20u, 2), (loaded.AccessType, loaded.WriteOffset, loaded.DefaultValue));
            Assert.False(init.IsLegalInitChannel(new List<IModbusChannelInitItem> { loaded }, slave.DeviceType));
            var messages = Validators.Validate(slave.Project.Read(slave.Device), out bool valid);
            Assert.False(valid);
            Assert.Equal("Init channel 0: invalid init value 2", Assert.Single(messages).Text);
        }

        /// <summary>Fault: an init value is stored as an int but read back as a 16-bit value; one above 65535 makes the whole list unreadable.</summary>
        [Fact]
        public void AnInitValueAbove65535_MakesTheInitChannelsUnreadable_AndTheUserIsShownTheError()
        {
            var slave = new Slave();
            IInitChannelService init = slave.Service.InitChannelService;
            init.CreateSlaveInitChannel(slave.Connector, new ModbusChannelInitItem { AccessType = FCAccessType.WriteSingleRegister, DefaultValue = 70000 });
            init.CreateSlaveInitChannel(slave.Connector, new ModbusChannelInitItem { InitParamID = 20001, AccessType = FCAccessType.WriteSingleRegister, DefaultValue = 7 });
            int shown = Host.User.Shown.Count;

            Assert.Empty(init.LoadSlaveInitChannels(slave.Connector));
            Assert.Equal(shown + 1, Host.User.Shown.Count);
        }

        /// <summary>Fault: the channel dialog raised the change before recording the validation error, so the view showed the old state.</summary>
        [Fact]
        public void AnUnparsableReadLength_IsAlreadyAnErrorWhenTheChangeIsRaised()
        {
            var slave = new Slave();
            var page = new ModbusChannelConfigVM(slave.Service.ChannelService, slave.Project.Frame(slave.Device), 1, (DeviceType)slave.DeviceType);
            var vm = new ModbusChannelNodeVM(ChannelTests.Channel("A", FCAccessType.ReadHoldingRegisters, 0, 2), EditStyle.New, page);
            string shown = null;
            vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(vm.ReadLengthText)) shown = vm[nameof(vm.ReadLengthText)]; };

            vm.ReadLengthText = "x";
            Assert.False(string.IsNullOrEmpty(shown));
            vm.ReadLengthText = "3";
            Assert.Equal(string.Empty, shown);
        }

        [Fact]
        public void APagesParameterService_ClaimsItsChannelWindowAndTheDeviceType_Only()
        {
            var slave = new Slave();
            Assert.True(slave.Service.ContainsParam(10019));
            Assert.True(slave.Service.ContainsParam(3));
            Assert.False(slave.Service.ContainsParam(10020));
            Assert.False(slave.Service.ContainsParam(20000));
        }
    }
}
