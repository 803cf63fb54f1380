using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.HighSpeedIO.DeviceUpdate;
using Xunit;

namespace PelreLin.FenlaRex.HighSpeedIO.Tests
{
    /// <summary>The rules the built-in IO editor rests on: where the AX3 parser puts each logical channel, and how it reads function identifiers.</summary>
    public class ParserTests
    {
        static IHighSpeedIOConfig Config(Hsio hsio)
        {
            var device = hsio.Read(hsio.BuiltInIO);
            IHighSpeedIOConfig config = Utilities.CreateConfigFactory(device).CreateHighSpeedIOConfig(device, null);
            config.LoadConfigData();
            return config;
        }

        static IPhysicalChannel Pin(IHighSpeedIOConfig config, string function, LogicalChannelType type)
        {
            ILogicalFunction f = config.LogicalFunctionList.Single(x => x.FunctionIdentifier == function);
            return config.GetPeerPhysicalChannel(f.LogicalChannels.Single(c => c.Type == type));
        }

        [Fact]
        public void TheLogicalChannels_SitOnThePinsOfTheirGroup()
        {
            IHighSpeedIOConfig config = Config(new Hsio());

            // counters 0 and 1 on the encoder group (A/B, Z at 4n, 4n+1), the others on the input pins (3 per counter)
            IPhysicalChannel z1 = Pin(config, "Cnt1_FunctionEnable", LogicalChannelType.Counter_Z);
            Assert.Equal((0, 5, IOType.Input), (z1.GroupId, z1.ChannelId, z1.ChannelType));
            IPhysicalChannel a3 = Pin(config, "Cnt3_FunctionEnable", LogicalChannelType.Counter_A);
            Assert.Equal((1, 3, IOType.Input), (a3.GroupId, a3.ChannelId, a3.ChannelType));
            // the timer's pin is the index pin of its counter group
            IPhysicalChannel t2 = Pin(config, "Tmr2_FunctionEnable", LogicalChannelType.Timer);
            Assert.Equal((1, 2, IOType.Input), (t2.GroupId, t2.ChannelId, t2.ChannelType));
            // interrupts 16 and 17 are redirected to the index pins of the encoder group
            IPhysicalChannel i17 = Pin(config, "Interrupt17_FunctionEnable", LogicalChannelType.Interrupt);
            Assert.Equal((0, 6, IOType.Input), (i17.GroupId, i17.ChannelId, i17.ChannelType));
            // the pulse output of axis 1 drives output pin 2; the SSI clock is the encoder group's output 8
            IPhysicalChannel pulse = Pin(config, "Po1_FunctionEnable", LogicalChannelType.PO_Axis_A);
            Assert.Equal((1, 2, IOType.Output), (pulse.GroupId, pulse.ChannelId, pulse.ChannelType));
            IPhysicalChannel clock = Pin(config, "SSI_FunctionEnable", LogicalChannelType.SSI_Clock);
            Assert.Equal((0, 8, IOType.Output), (clock.GroupId, clock.ChannelId, clock.ChannelType));
        }
    
        [Fact]
        public void OnTheAX332Variant_TheSSIEncoderCanBeEnabled_ItsDataOnTheDataPin()
        {
            var hsio = new Hsio();
            // the config factory of the AX3-32 variant, by the guid an editor configuration names it with
            var factory = ComponentManager.Singleton.CreateInstance<IConfigFactory>(new Guid("{C64FAB80-FFE2-47E0-B958-A60D4737A010}"));
            IHighSpeedIOConfig config = factory.CreateHighSpeedIOConfig(hsio.Read(hsio.BuiltInIO), null);
            IConfigurationParser parser = config.ConfigParser;
            var pins = parser.GetPhysicalChannels(config);
            var ssi = new Model.AX3.SsiEncoder("SSI_FunctionEnable", config);

            Assert.True(parser.CanEnable(ssi, pins));
            IPhysicalChannel data = Assert.Single(parser.FindPhysicalChannels(ssi.LogicalChannels.Single(c => c.Type == LogicalChannelType.SSI_Data), pins));
            Assert.Equal((0, 9, IOType.Input), (data.GroupId, data.ChannelId, data.ChannelType));
        }

        [Fact]
        public void OnTheOneInputVariant_EachPinHasAnIdOfItsOwn_TheInputFirst()
        {
            var hsio = new Hsio();
            var factory = ComponentManager.Singleton.CreateInstance<IConfigFactory>(new Guid("{174D7851-F6B5-4F0A-95DF-C0F4ED12E661}"));
            IHighSpeedIOConfig config = factory.CreateHighSpeedIOConfig(hsio.Read(hsio.BuiltInIO), null);

            Assert.Equal(0, config.PhysicalChannels.Single(p => p.ChannelType == IOType.Input).Id);
            Assert.Equal(new[] { 0, 1, 2 }, config.PhysicalChannels.Select(p => p.Id).OrderBy(id => id));
        }

        [Fact]
        public void ThePinSelectionOfAnAxis_OffersForEachRoleOnlyThePinsThatCanServeIt()
        {
            var hsio = new Hsio();
            // the config factory of a variant with pin selection for its pulse-output axes
            var factory = ComponentManager.Singleton.CreateInstance<IConfigFactory>(new Guid("{5E807925-5F6D-4485-8262-DBC9C8A96171}"));
            IHighSpeedIOConfig config = factory.CreateHighSpeedIOConfig(hsio.Read(hsio.BuiltInIO), null);

            var vm = new ViewModel.AX3.PoAxisPinSelectionVM((IHighSpeedIOConfig2)config, 0);
            var inputs = config.PhysicalChannels.Where(p => p.ChannelType == IOType.Input).ToList();
            // the first option is "not connected"
            Assert.NotEmpty(vm.HomeSwitchOptionalPins.Skip(1));
            Assert.All(vm.HomeSwitchOptionalPins.Skip(1),
                pin => Assert.Contains(inputs, p => p.ChannelId == pin.ChannelId && p.IsValidType(LogicalChannelType.PO_Axis_DOG)));
            Assert.All(vm.LspOptionalPins.Skip(1),
                pin => Assert.Contains(inputs, p => p.ChannelId == pin.ChannelId && p.IsValidType(LogicalChannelType.PO_Axis_LSP)));
        }

        [Theory]
        [InlineData("Cnt10_FunctionEnable", true, LogicalFunctionType.Cnt, 10, false)]
        [InlineData("Tmr3_FunctionEnable/Axis", true, LogicalFunctionType.Tmr, 3, true)]
        [InlineData("SSI_FunctionEnable", true, LogicalFunctionType.SSI, 1, false)]   // SSI has no number: always channel 1
        [InlineData("Cnt_FunctionEnable", false, LogicalFunctionType.Cnt, 0, false)]  // other kinds need their number
        [InlineData("Counter2_FunctionEnable", false, LogicalFunctionType.Unknown, -1, false)] // no kind of that name
        [InlineData("C_", false, LogicalFunctionType.Unknown, -1, false)]
        public void FunctionIdentifiers_NameTheKindAndChannelOfTheFunction(string identifier, bool parsed, LogicalFunctionType type, int channel, bool axis)
        {
            IHighSpeedIOConfig config = Config(new Hsio());

            Assert.Equal(parsed, config.ConfigParser.TryParseLogicalFunctionIdentifier(identifier, out var t, out int c, out bool a));
            Assert.Equal((type, channel, axis), (t, c, a));
        }

        [Fact]
        public void OnAnUpdate_CountersAreMatchedByTheirPins_OtherFunctionsByTheirChannel()
        {
            IHighSpeedIOConfig before = Config(new Hsio()), after = Config(new Hsio());
            var parser = (Model.AX3.HsioConfigParserBase)after.ConfigParser;
            ILogicalFunction F(IHighSpeedIOConfig config, string id) => config.LogicalFunctionList.Single(x => x.FunctionIdentifier == id);

            IUpdateStrategy counters = parser.GetUpdateStrategy(LogicalFunctionType.Cnt);
            Assert.True(counters.CanUpdate(F(before, "Cnt3_FunctionEnable"), F(after, "Cnt3_FunctionEnable")));
            Assert.False(counters.CanUpdate(F(before, "Cnt3_FunctionEnable"), F(after, "Cnt4_FunctionEnable")));
            IUpdateStrategy captures = parser.GetUpdateStrategy(LogicalFunctionType.Cap);
            Assert.True(captures.CanUpdate(F(before, "Cap2_FunctionEnable"), F(after, "Cap2_FunctionEnable")));
            Assert.False(captures.CanUpdate(F(before, "Cap2_FunctionEnable"), F(after, "Cmp2_FunctionEnable")));
            Assert.True(counters.Priority < captures.Priority);
        }
    }
}
