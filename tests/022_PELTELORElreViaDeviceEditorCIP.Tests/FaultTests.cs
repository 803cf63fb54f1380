using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Mapping;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;
using Xunit;

namespace CipTests
{
    /// <summary>The rules the jobs rest on: what the metric counts, where an assembly's channels end, filling bytes, channels without an assembly layout, modules of the local adapter, and the user's state of a channel made anew.</summary>
    public class FaultTests
    {
        const string ModuleEds = @"[Params]
Param1 = 0, , , 0x0000, 0xD1, 1, ""Inputs"", """", ""Eight inputs"", 0, 255, 0;
Param2 = 0, , , 0x0000, 0xC7, 2, ""Counter"", """", ""Counter value"", 0, 65535, 0;
[Assembly]
ProxiedAssem1 = ""Input Assembly of the module"", ""20 04 24 64"", 3, 0x0000, , , 8, Param1, 16, Param2;
";

        static string Channels(TestParameterSet parameters) => string.Join(" ", parameters.Where(p => p.ChannelType != ChannelType.None).OrderBy(p => p.Id).Select(p => (p.Id < 30000 ? p.Id.ToString() : "0x" + p.Id.ToString("X")) + ":" + p.VisibleName + ":" + ((TestElement)p).BaseType));

        [Fact]
        public void AnUnmeasuredAdapterMakesTheTotalZeroAndOnlyAdaptersOfTheControllerThatStillExistCount()
        {
            using (var project = new CipProject())
            {
                project.Adapter("Drive").Connector.AddConnection(0, "Exclusive Owner", 4, 8);
                Guid other = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new TestDevice(0), "PLC2", -1);
                var remote = new TestDevice(101);
                remote.Connector.AddConnection(0, "Exclusive Owner", 100, 100);
                SystemInstances.ObjectMgr.AddObject(project.Handle, other, Guid.NewGuid(), remote, "Remote", -1);
                ILicensedSoftwareMetricProvider provider = ComponentManager.Singleton.CreateInstance<ILicensedSoftwareMetricProvider>(JobTests.METRIC_PROVIDER).Duplicate();
                provider.Initialize(project.Handle, project.Plc);

                Assert.Equal(0UL, provider.Size);
                Assert.Null(provider.Metrics.Single().Size);
                provider.CodeChanged(Guid.Empty, false);
                Assert.Equal(12UL, provider.Size);
                provider.CodeChanged(Guid.Empty, true);
                Assert.Equal(0UL, provider.Size);
                Assert.True(provider.IsRelevantObject(project.Handle, project.AdapterGuid("Drive"), project.Plc));
                Assert.False(provider.IsRelevantObject(project.Handle, project.Scanner, project.Plc));
                Assert.False(provider.ObjectRemoved(project.Scanner));
                Assert.True(provider.ObjectRemoved(project.AdapterGuid("Drive")));
                Assert.False(provider.Available);
            }
        }

        [Fact]
        public void AnAssemblysChannelsEndWhereTheConnectionsSizeIsReachedAndAnEmptyDirectionGetsNone()
        {
            Host.Start();
            var connector = new TestConnector { ModuleType = 101 };
            long input = 0x10000, output = 0x20000;

            new CipParameterMappingCreator(connector).CreateMapping(Host.DriveConnection(2, 0), ref input, ref output);

            Assert.Equal("0x10000:Speed:UINT", Channels(connector.Parameters));
            Assert.Equal(0x10001, input);
            Assert.Equal(0x20000, output);
        }

        [Fact]
        public void WithFillingBytesAMemberIsCutToItsDataAndTheRestBecomesByteChannelsThatKeepTheirState()
        {
            Host.Start();
            var connector = new TestConnector { ModuleType = 101 };
            connector.Parameters.AddParameter(546, "FillingBytes", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL").Value = "TRUE";
            connector.Parameters.AddParameter(0x20010002, "Stale", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:INT");
            EthernetIpConnection connection = Host.DriveConnection(4, 0);
            long input = 0x10000, output = 0x20000;
            new CipParameterMappingCreator(connector).CreateMapping(connection, ref input, ref output);
            TestElement filling = connector.Parameters[0x10002];
            filling.IoMapping.VariableMappings.AddMapping("Spare", true);
            filling.SetName(new TestStringRef { Default = "Reserve" });
            connection.ProducingAssembly.AssemblyParameters[1].FillingBytesIoMapping[0] = IoChannelMetaInfo.LoadFromConfig(connector, 0x10002);
            input = 0x10000;

            new CipParameterMappingCreator(connector).CreateMapping(connection, ref input, ref output);

            Assert.Equal("0x10000:Speed:UINT 0x10001:Mode:USINT 0x10002:Reserve:BYTE", Channels(connector.Parameters));
            Assert.Equal(0x10003, input);
            Assert.Equal("Spare", connector.Parameters[0x10002].IoMapping.VariableMappings[0].Variable);
            Assert.Equal("8", connector.Parameters[0x10010001]["BitSize"].Value);
            Assert.Equal("16", connector.Parameters[0x20010001]["BitSize"].Value);
            Assert.Equal("8", connector.Parameters[0x10010002]["BitSize"].Value);
            Assert.False(connector.Parameters.Contains(0x20010002));
        }

        [Fact]
        public void WithoutAnAssemblyLayoutInputsAreWordsWhereTwoBytesRemainUnlessOnlyBytesAreAsked()
        {
            Host.Start();
            var connector = new TestConnector { ModuleType = 101 };
            var connection = new EthernetIpConnection { ConnectionNumber = 2, ToSize = 5, OtSize = 2 };
            long input = 0x10000, output = 0x20000;
            new SingleTypeMappingCreator(connector).CreateMapping(connection, ref input, ref output);
            Assert.Equal("0x10000:Input1:localTypes:TBitFieldWord 0x10001:Input2:localTypes:TBitFieldWord 0x10002:Input3:localTypes:TBitFieldByte "
                + "0x20000:Output1:localTypes:TBitFieldByte 0x20001:Output2:localTypes:TBitFieldByte", Channels(connector.Parameters));
            Assert.Equal("2", connector.Parameters[0x10000].DriverSpecific);

            var bytesOnly = new TestConnector { ModuleType = 101 };
            bytesOnly.Parameters.AddParameter(545, "OnlyByteChannels", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL").Value = "TRUE";
            input = 0x10000;
            output = 0x20000;
            new SingleTypeMappingCreator(bytesOnly).CreateMapping(connection, ref input, ref output);
            Assert.Equal(0x10005, input);
            Assert.All(bytesOnly.Parameters.Where(p => p.ChannelType == ChannelType.Input), p => Assert.Equal("localTypes:TBitFieldByte", ((TestElement)p).BaseType));
        }

        [Fact]
        public void ALocalModuleIsMappedThroughTheAdaptersAssemblyAndADirectionWithoutOneIsCleared()
        {
            Host.Start();
            var connector = new TestConnector { ModuleType = 102 };
            foreach (long id in new long[] { 20000, 20001, 20003 })
                connector.Parameters.AddParameter(id, "Old", AccessRight.Read, AccessRight.Read, ChannelType.Output, "std:BYTE");

            new LocalModuleMappingCreator(connector, new Version(3, 5, 12, 0)).CreateModuleMapping(Host.Eds(ModuleEds), Host.Eds(Host.DriveEds));

            Assert.Equal("10000:Inputs:BYTE 10001:Counter:UINT 20003:Old:BYTE", Channels(connector.Parameters));
            Assert.Equal("ConsumingAssemblyID", connector.Parameters[10].VisibleName);
            Assert.Contains("100", connector.Parameters[10].Value);
            Assert.False(connector.Parameters.Contains(11));
            Assert.True(connector.Parameters.Contains(10000 + 0x30000000));

            var older = new TestConnector { ModuleType = 102 };
            new LocalModuleMappingCreator(older, new Version(3, 5, 11, 0)).CreateModuleMapping(Host.Eds(ModuleEds.Replace("Input Assembly of", "Output Assembly of")), Host.Eds(Host.DriveEds));
            Assert.Equal("20000:Inputs:BYTE 20001:Counter:UINT", Channels(older.Parameters));
        }

        [Fact]
        public void AChannelMadeAnewGetsBackTheUsersStateAndABoolTakesTheMappingOfItsFirstBit()
        {
            Host.Start();
            var connector = new TestConnector { ModuleType = 102 };
            CIPEDSFile module = Host.Eds(ModuleEds), adapter = Host.Eds(Host.DriveEds);
            new LocalModuleMappingCreator(connector, new Version(3, 5, 12, 0)).CreateModuleMapping(module, adapter);
            TestElement inputs = connector.Parameters[10000];
            inputs.SetName(new TestStringRef { Default = "Switches" });
            inputs.UserComment = "front panel";
            inputs.IoMapping.AutomaticIecAddress = false;
            inputs.IoMapping.IecAddress = "%IB40";
            ((TestElement)inputs.SubElements[0]).IoMapping.VariableMappings.AddMapping("Start", false);

            new LocalModuleMappingCreator(connector, new Version(3, 5, 12, 0)).CreateModuleMapping(Host.Eds(ModuleEds), adapter);

            inputs = connector.Parameters[10000];
            Assert.Equal(new[] { "Switches", "front panel", "%IB40" }, new[] { inputs.VisibleName, inputs.UserComment, inputs.IoMapping.IecAddress });
            Assert.Equal("Start", ((TestElement)inputs.SubElements[0]).IoMapping.VariableMappings[0].Variable);
            var boolean = new TestElement(1, "1", "Enable", ChannelType.Output, "std:BOOL");
            IoChannelMetaInfo.LoadFromConfig(connector, 10000).RestoreChannel(boolean, new TestStringTable());
            Assert.Equal("Start", boolean.IoMapping.VariableMappings[0].Variable);
            Assert.Equal("Switches", boolean.VisibleName);
        }
    }
}
