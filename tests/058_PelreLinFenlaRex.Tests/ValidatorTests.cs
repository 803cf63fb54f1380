using System;
using System.Linq;
using PelreLin.FenlaRex.ModbusEditor.Common;
using Xunit;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>Job: the compile validators of the Modbus configurations, and the watcher that keeps sibling COM adapters on different ports.</summary>
    public class ValidatorTests
    {
        [Fact]
        public void SlavesOfASerialMasterWithOneAddress_AreReported_AndSiblingComAdaptersGetDifferentPorts()
        {
            var project = new ModbusProject();
            Guid master = project.Add(ModbusProject.ComMaster, "COM master");
            project.Add(ModbusProject.ComSlave, "Slave 1", master);
            Guid second = project.Add(ModbusProject.ComSlave, "Slave 2", master);

            var messages = Validators.Validate(project.Read(master), out bool valid);
            Assert.False(valid);
            Assert.Equal("Modbus slave address 1 duplicated", Assert.Single(messages).Text);
            Assert.Equal(second, messages[0].ObjectGuid);
            project.Set(second, 1, 1, "2");
            Validators.Validate(project.Read(master), out valid);
            Assert.True(valid);

            Guid com1 = project.Add(ModbusProject.ComAdapter, "COM1");
            Guid com2 = project.Add(ModbusProject.ComAdapter, "COM2");
            Assert.Equal("1", project.Value(com1, CommonConstants.CONNECTOR_ID_MODBUS_COM_PORT, CommonConstants.CONNECTOR_PARAM_ID_COM_PORT_ID));
            Assert.Equal("0", project.Value(com2, CommonConstants.CONNECTOR_ID_MODBUS_COM_PORT, CommonConstants.CONNECTOR_PARAM_ID_COM_PORT_ID));
        }
    }
}
