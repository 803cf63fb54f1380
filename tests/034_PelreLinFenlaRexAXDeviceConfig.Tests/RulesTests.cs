using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>Job: rule-based device configuration (DeviceConfigEntry, the rule file, the config handlers).</summary>
    public class RulesTests
    {
        [Fact]
        public void AddingAModuleUnderAController_AppliesTheSetValueRuleOfTheRuleFile()
        {
            int nProject = Host.NewProject().Handle;
            Guid controller = Devices.Add(nProject, Guid.Empty, Devices.New(Devices.CONTROLLER_TYPE, Devices.CONTROLLER_ID), "PLC");
            Guid module = Devices.Add(nProject, controller, Devices.New(Devices.MODULE_TYPE, Devices.MODULE_ID, (Host.RULE_PARAM_ID, "0")), "Module");
            Guid other = Devices.Add(nProject, controller, Devices.New(4098, "7001 2000", (Host.RULE_PARAM_ID, "0")), "Other");

            Assert.Equal(Host.RULE_VALUE, Devices.Read(nProject, module).DeviceParameterSet.GetParameter(Host.RULE_PARAM_ID).Value);
            Assert.Equal("0", Devices.Read(nProject, other).DeviceParameterSet.GetParameter(Host.RULE_PARAM_ID).Value);
        }
    }
}
