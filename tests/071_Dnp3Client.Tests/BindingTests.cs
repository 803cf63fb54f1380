using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.Tests;
using Dnp3.Client.Bindings;
using Dnp3.Client.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Dnp3.Client.Tests
{
    public class BindingTests
    {
        /// <summary>A DNP3 terminal (module "1" of the client device, under the client) with its parameters.</summary>
        static IMetaObject Terminal(string ip)
        {
            IMetaObject client = TestDevices.Add("1026 8002", "Nexto.DNP3_CLIENT", TestDevices.Param(0, "1", "UINT"));
            return TestDevices.AddModule(client, "1026 8002", "1", "Nexto.DNP3_TERMINAL",
                TestDevices.Param(2, "'" + ip + "'", "STRING"), TestDevices.Param(3, "20000", "UINT", "1", "65535"),
                TestDevices.Param(6, "2", "USINT"), TestDevices.Param(7, "500", "UDINT"), TestDevices.Param(8, "3", "USINT"));
        }

        [Fact]
        public void TheTerminalIsBoundToItsDeviceParametersAndSavedBack()
        {
            IMetaObject device = Terminal("192.168.0.10");
            var adapter = new DeviceAdapter(typeof(TerminalBinding), typeof(Dnp3ClientBinding));

            var terminal = (TerminalBinding)adapter.LoadDevices(device).Single();
            var loaded = new object[] { terminal.ClientIPAddress, terminal.Port, terminal.LinkLayerConfirmationMode, terminal.MaxRetries };
            terminal.Port = 20001;
            adapter.SaveDevice(terminal);

            Assert.Equal(new object[] { "192.168.0.10", 20000, Dnp3ConfirmationMode.Always, 3 }, loaded);
            Assert.Equal("20001", TestDevices.ParametersOf(device).GetParameter(3).Value);
        }

        [Fact]
        public void TheChildBindingsOfTheClientBindOnlyTheModulesOfTheirModuleId()
        {
            IMetaObject terminal = Terminal("192.168.0.10");
            IMetaObject client = TestDevices.ObjectMgr.GetObjectToRead(terminal.ProjectHandle, terminal.ParentObjectGuid);
            IMetaObject outstation = TestDevices.AddModule(client, "1026 8002", "0", "Nexto.DNP3_CLIENT", TestDevices.Param(1, "2", "UINT"));
            var terminals = new DeviceAdapter(typeof(TerminalBinding));
            var outstations = new DeviceAdapter(typeof(OutstationBinding));
            var clients = new DeviceAdapter(typeof(Dnp3ClientBinding));

            Assert.Equal(new[] { false, true, false }, new[] { client, terminal, outstation }.Select(terminals.IsValidDevice).ToArray());
            Assert.Equal(new[] { false, false, true }, new[] { client, terminal, outstation }.Select(outstations.IsValidDevice).ToArray());
            Assert.True(clients.IsValidDevice(client));
        }

        [Fact]
        public void AnAddressThatIsNoUsableIPv4AddressFailsTheTerminalsCheck()
        {
            var adapter = new DeviceAdapter(typeof(TerminalBinding));
            var terminal = (TerminalBinding)adapter.LoadDevices(Terminal("192.168.0.10")).Single();

            Assert.Null(adapter.Verifier(terminal, nameof(TerminalBinding.ClientIPAddress)));
            foreach (string wrong in new[] { "192.168.0.256", "10.0.1", "0.0.0.0", "255.255.255.255" })
            {
                terminal.ClientIPAddress = wrong;
                CodeBase.Messages.Message message = adapter.Verifier(terminal, nameof(TerminalBinding.ClientIPAddress));
                Assert.True(message != null && message.Severity == Severity.Error, wrong);
            }
        }

        [Fact]
        public void ACustomRequestsQualifierMustSuitItsObjectGroupAndARangeMustNotEndBeforeItStarts()
        {
            var request = new OutstationCustomRequestBinding { ObjectVariation = 6001, Qualifier = Dnp3Qualifier.Range, Start = 5, Stop = 2 };
            var qualifier = new QualifierVerifierAttribute();
            var range = new RangeStopVerifierAttribute();

            Assert.False(qualifier.Verifier(request));
            Assert.Contains("60", qualifier.FullMessage);
            Assert.False(range.Verifier(request));
            Assert.Equal(Severity.Warning, range.Severity);

            request.ObjectVariation = 3002;
            request.Stop = 300;
            Assert.True(qualifier.Verifier(request));
            Assert.True(range.Verifier(request));
        }

        [Fact]
        public void TheQualifierSentTakesTheWidthTheValuesNeedAndTheColumnsOfOtherQualifiersAreReadOnly()
        {
            var request = new OutstationCustomRequestBinding { Qualifier = Dnp3Qualifier.Range, Start = 10, Stop = 255 };
            var widths = new System.Collections.Generic.List<Dnp3QualifierDD> { request.QualifierDD };
            request.Stop = 300;
            widths.Add(request.QualifierDD);
            request.Qualifier = Dnp3Qualifier.Count;
            request.Count = 12;
            widths.Add(request.QualifierDD);

            Assert.Equal(new[] { Dnp3QualifierDD.Range8Bits, Dnp3QualifierDD.Range16Bits, Dnp3QualifierDD.Count8Bits }, widths.ToArray());
            Assert.True(new ReadOnlyPropertyVerifierAttribute(3).IsReadOnly(request));
            Assert.False(new ReadOnlyPropertyVerifierAttribute(5).IsReadOnly(request));
            Assert.True(new ObfuscatedPropertyVerifierAttribute(4).IsObfuscated(request));
        }
    }
}
