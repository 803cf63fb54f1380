using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>Job: validation of the controller's hardware configuration (compile validators, login checks).</summary>
    public class ValidatorTests
    {
        static IValidationResult ConfigCompiler()
        {
            return (IValidationResult)ComponentManager.Singleton.GetSystemInstance("PelreLin.FenlaRex.Core.ConfigCompiler");
        }

        [Fact]
        public void Compile_ReportsAModuleWhoseParameterBreaksTheAfterCompileRule_AndNotOneThatKeepsIt()
        {
            int nProject = Host.NewProject().Handle;
            Guid controller = Devices.Add(nProject, Guid.Empty, Devices.New(Devices.CONTROLLER_TYPE, Devices.CONTROLLER_ID), "PLC");
            Guid app = SystemInstances.ObjectMgr.AddObject(nProject, controller, Guid.NewGuid(), new TestApplication(), "Application", -1);
            Guid bad = Devices.Add(nProject, controller, Devices.New(Host.CHECKED_MODULE_TYPE, Host.CHECKED_MODULE_ID, (1000L, "4")), "Bad");
            Guid good = Devices.Add(nProject, controller, Devices.New(Host.CHECKED_MODULE_TYPE, Host.CHECKED_MODULE_ID, (1000L, "8")), "Good");

            SystemInstances.LanguageModelMgr.Compile(app);

            var messages = ConfigCompiler().Messages;
            IMessage message = Assert.Single(messages);
            Assert.Equal(bad, message.ObjectGuid);
            Assert.Equal(Severity.Error, message.Severity);
            Assert.Contains("Invalid value of CycleTime. Valid value: 8.", message.Text);
        }

        /// <summary>The AX5 check of CANopen managers on a CAN bus, with a limit of one manager a bus.</summary>
        class OneManagerABus : PelreLin.FenlaRex.AXDeviceConfig.Validators.AX5Validator
        {
            public bool Check(PELTELOR.ElreVia.DeviceObject.IDeviceObject device, IValidationResult result)
            {
                controllerCANopenManagerMaxLimitation = 1;
                return ValidateCANopenManagerNumber(device, result);
            }
        }

        class Result : IValidationResult
        {
            public System.Collections.Generic.IList<IMessage> Messages { get; } = new System.Collections.Generic.List<IMessage>();
            public void AddMessage(IMessage message) => Messages.Add(message);
        }

        [Fact]
        public void CANopenManagerLimit_CountsTheManagersOnTheBus_NotItsOtherDevices()
        {
            int nProject = Host.NewProject().Handle;
            Guid controller = Devices.Add(nProject, Guid.Empty, Devices.New(Devices.CONTROLLER_TYPE, Devices.CONTROLLER_ID), "PLC");
            Guid bus = Devices.Add(nProject, controller, Devices.New(15, AXDeviceConstants.CANBUS_ID), "CANbus");
            Devices.Add(nProject, bus, Devices.New(16, AXDeviceConstants.CANOPEN_MANAGER_ID), "Manager");
            Devices.Add(nProject, bus, Devices.New(4098, "7001 2000"), "Other");
            var result = new Result();

            Assert.True(new OneManagerABus().Check(Devices.Read(nProject, controller), result));
            Assert.Empty(result.Messages);

            Devices.Add(nProject, bus, Devices.New(16, AXDeviceConstants.CANOPEN_MANAGER_ID), "Manager2");
            Assert.False(new OneManagerABus().Check(Devices.Read(nProject, controller), result));
            Assert.Equal(bus, Assert.Single(result.Messages).ObjectGuid);
        }
    }
}
