using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>The rules the device configuration rests on: the rule file's shape, the checks of a SetValue rule.</summary>
    public class RulesFaultTests
    {
        static readonly Guid CONFIG_DATA_FACTORY = new Guid("{7E18AF27-19AC-4B32-BFFF-B926ACE4F6B7}");
        static readonly Guid CONFIG_HANDLER_FACTORY = new Guid("{E0F30174-0EB1-42E4-911B-F3148552F71B}");

        static IConfigData Rules(string json)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IConfigDataFactory>(CONFIG_DATA_FACTORY);
            return factory.CreateDeviceConfigData(new MemoryStream(Encoding.UTF8.GetBytes(json)));
        }

        [Fact]
        public void RuleFile_NeedsTheControllersOfEachAssociation_AndAStreamKeepsNoStationParameters()
        {
            Host.Start();
            Assert.ThrowsAny<JsonSerializationException>(() => Rules(
                @"{ ""associations"": [ { ""events"": [ ""ObjectAdded"" ], ""devices"": [], ""targets"": [] } ] }"));

            IConfigData rules = Rules(@"{ ""associations"": [], ""station_params"": [ { ""type"": ""1"", ""id"": ""2"" } ] }");
            Assert.False(rules.GetData("station_params", out _));
        }

        [Fact]
        public void RuleWithNullControllers_AppliesToAnyController()
        {
            Host.Start();
            IDeviceAssociation rule = Rules(@"{ ""associations"": [ { ""events"": [ ""ObjectAdded"" ], ""devices"": [], ""controllers"": null, ""targets"": [] } ] }")
                .DeviceAssociationList.Single();
            Assert.Empty(rule.Controllers);
        }

        [Fact]
        public void SetValueCheck_ReportsOnlyWhileItsScriptHolds_AndAGroupOfChecksAsOneRange()
        {
            int nProject = Host.NewProject().Handle;
            IDeviceObject16 device = Devices.Read(nProject, Devices.Add(nProject, Guid.Empty, Devices.New(4101, "7001 5000", (1000L, "4")), "Drive"));
            var handler = (IDeviceConfigHandler2)ComponentManager.Singleton.CreateInstance<IConfigHandlerFactory>(CONFIG_HANDLER_FACTORY).GetDeviceConfigHandler("SetValue");
            IConfigOperation[] ops = Rules(@"{ ""associations"": [ { ""events"": [], ""devices"": [], ""controllers"": [], ""targets"": [
                { ""op"": ""SetValue"", ""severity"": 4, ""params"": [ { ""name"": ""CycleTime"", ""id"": ""1000"", ""value"": ""8"", ""validate_enable"": ""return 2 > 1;"" } ] },
                { ""op"": ""SetValue"", ""severity"": 4, ""params"": [ { ""name"": ""CycleTime"", ""id"": ""1000"", ""value"": ""16"", ""validate_enable"": ""return 1 > 2;"" } ] },
                { ""op"": ""SetValue"", ""severity"": 2, ""params"": [ { ""name"": ""CycleTime"", ""id"": ""1000"", ""value"": ""16"" } ] } ] } ] }")
                .DeviceAssociationList.Single().TargetOperations.ToArray();

            var result = new ValidationResult();
            handler.Validate(device, ops[0], result);
            handler.Validate(device, ops[1], result);
            Assert.Equal("Invalid value of CycleTime. Valid value: 8.", Assert.Single(result.Messages).Text);

            // Every op of the group is broken: one message with the values that would do, at the first op's severity.
            result = new ValidationResult();
            handler.Validate(device, new[] { ops[0], ops[2] }, 0, result);
            Assert.Equal("Invalid value of CycleTime. Valid values: {8,16}.", Assert.Single(result.Messages).Text);
            Assert.Equal(PELTELOR.ElreVia.Core.Messages.Severity.Warning, result.Messages[0].Severity);
        }

        [Fact]
        public void AddSdoRuleThatCanNotBeApplied_FailsToItsCaller()
        {
            int nProject = Host.NewProject().Handle;
            IDeviceObject16 device = Devices.Read(nProject, Devices.Add(nProject, Guid.Empty, Devices.New(4101, "7001 5000"), "Drive"));
            var handler = ComponentManager.Singleton.CreateInstance<IConfigHandlerFactory>(CONFIG_HANDLER_FACTORY).GetDeviceConfigHandler("AddSDO");
            IConfigOperation op = Rules(@"{ ""associations"": [ { ""events"": [], ""devices"": [], ""controllers"": [], ""targets"": [
                { ""op"": ""AddSDO"", ""params"": [ { ""conn_id"": ""one"", ""sdos"": [ { ""index"": ""16#1600"", ""subindex"": ""0"" } ] } ] } ] } ] }")
                .DeviceAssociationList.Single().TargetOperations.Single();

            Assert.Throws<FormatException>(() => handler.Process(nProject, device, op));
        }
    }
}
