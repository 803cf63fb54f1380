using System;
using System.Linq;
using Xunit;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>Rules of the slaves' addresses (under a master and stand-alone) that the compile checks rest on.</summary>
    public class SlaveFaultTests
    {
        [Fact]
        public void TcpSlavesOfAMaster_OnOneAddressAndIP_OrWithABadIP_AreReported()
        {
            var project = new ModbusProject();
            Guid master = project.Add(ModbusProject.TcpMaster, "TCP master");
            project.Add(ModbusProject.TcpSlave, "Slave 1", master);
            Guid twin = project.Add(ModbusProject.TcpSlave, "Slave 2", master);
            Guid broken = project.Add(ModbusProject.TcpSlave, "Slave 3", master);
            project.Set(broken, 1, 102, "[192,168,1]");

            var messages = Validators.Validate(project.Read(master), out bool valid);
            Assert.False(valid);
            Assert.Equal(new[] { "Slave address 1 with IP address [192,168,1,10] is duplicated", "Illegal IP address [192,168,1]" }, messages.Select(m => m.Text));
            Assert.Equal(new[] { twin, broken }, messages.Select(m => m.ObjectGuid));
        }

        [Fact]
        public void SlaveAddressOutOfItsRange_IsReported()
        {
            var project = new ModbusProject();
            Guid master = project.Add(ModbusProject.TcpMaster, "TCP master");
            Guid slave = project.Add(ModbusProject.TcpSlave, "Slave", master);
            project.Set(slave, 1, 100, "250");

            var messages = Validators.Validate(project.Read(slave), out bool valid);
            Assert.False(valid);
            Assert.Equal("SlaveAddress over range (1~247)", Assert.Single(messages).Text);
        }

        [Fact]
        public void StandaloneSlave_WhoseHoldingRegistersOverlap_OrWhoseQuantityExceedsItsLimit_IsReported()
        {
            var project = new ModbusProject();
            Guid slave = project.Add(ModbusProject.ComSlaveStandalone, "Slave");
            var addresses = project.Connector(slave, 1).HostParameterSet.GetParameter(100);
            addresses.SubElements["HoldingRegQWModbusAddr"].Value = "50";
            addresses.SubElements["InputRegIWQuantity"].Value = "1200";

            var messages = Validators.Validate(project.Read(slave), out bool valid);
            Assert.False(valid);
            Assert.Equal(new[] { Resources.ERROR_MSG_HOLDING_REGISTER_MODBUS_ADDR_OVERLAP, "Value range 0~1000" }, messages.Select(m => m.Text));
        }
    }
}
