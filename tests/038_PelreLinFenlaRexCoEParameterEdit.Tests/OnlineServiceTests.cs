using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using Xunit;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>Job: the CoE online read/write service and the object dictionary manager built from the slave's description file.</summary>
    public class OnlineServiceTests
    {
        static readonly Guid OD_MANAGER_FACTORY = new Guid("BAB7D0C6-D449-4B59-811B-D635A1B3D326");
        static readonly Guid ONLINE_SERVICE_FACTORY = new Guid("DF6EC4C9-9B13-4EE9-9939-03C7B6987380");
        internal const ushort SLAVE_ADDRESS = 1001;

        internal static SimulatedDrive Attach(Slave slave)
        {
            var drive = new SimulatedDrive(SLAVE_ADDRESS);
            ((PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr).AttachOnlineDevice(slave.Controller, drive);
            return drive;
        }

        internal static IBaseODManager Load(Slave slave)
        {
            IBaseODManager manager = ComponentManager.Singleton.CreateInstance<IODManagerFactory>(OD_MANAGER_FACTORY).Create();
            Assert.True(manager.Load(slave.Read(slave.Drive), 1));
            return manager;
        }

        internal static ICoEOnlineService Service(Slave slave)
        {
            ICoEOnlineService service = ComponentManager.Singleton.CreateInstance<ICoEOnlineServiceFactory>(ONLINE_SERVICE_FACTORY).Create();
            service.InitService(slave.Master, slave.Drive, SLAVE_ADDRESS);
            return service;
        }

        [Fact]
        public void ParameterOfTheDescription_IsReadFromAndWrittenToTheDrive()
        {
            var slave = new Slave();
            SimulatedDrive drive = Attach(slave);
            drive.Set(0x2000, 0, 0xD0, 0x07);
            IBaseODManager manager = Load(slave);
            ICoEOnlineService service = Service(slave);

            IODItemObject speed = manager.FindItemObject(0x2000, 0);
            Assert.Equal("Max speed", speed.Item.Name);
            Assert.Equal("1500", speed.Value);
            Assert.True(service.TryReadOnlineValue(ref speed, null, out string abortCode), abortCode);
            Assert.Equal("2000", speed.CurrentValue);

            speed.Value = "2500";
            Assert.True(service.WriteOnlineValue(speed, null, out abortCode), abortCode);
            Assert.Equal(new byte[] { 0xC4, 0x09 }, drive.Get(0x2000, 0));
            Assert.True(service.CloseService());
            Assert.False(drive.IsConnected);
        }
    }
}

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService;

    /// <summary>Rules of the CoE transfer the online job rests on: abort codes, segments, access, a controller that is not there.</summary>
    public class OnlineServiceFaultTests
    {
        [Fact]
        public void ObjectTheDriveLacks_GivesItsAbortCode_AndAnInvalidCurrentValue()
        {
            var slave = new Slave();
            OnlineServiceTests.Attach(slave);
            IODItemObject position = OnlineServiceTests.Load(slave).FindItemObject(0x607A, 0);

            Assert.False(OnlineServiceTests.Service(slave).TryReadOnlineValue(ref position, null, out string abortCode));
            Assert.Equal(SimulatedDrive.ABORT_NO_OBJECT.ToString("X"), abortCode);
            Assert.Equal(Constants.INVALID_VALUE, position.CurrentValue);
        }

        [Fact]
        public void BatchRead_GivesTheAbortCodeOfTheObjectTheDriveLacks_InItsEntry()
        {
            var slave = new Slave();
            OnlineServiceTests.Attach(slave).Set(0x2000, 0, 0xD0, 0x07);
            IBaseODManager manager = OnlineServiceTests.Load(slave);
            IList<Tuple<IODItemObject, string>> batch = new List<Tuple<IODItemObject, string>>
            {
                Tuple.Create<IODItemObject, string>(manager.FindItemObject(0x2000, 0), string.Empty),
                Tuple.Create<IODItemObject, string>(manager.FindItemObject(0x607A, 0), string.Empty),
            };

            Assert.True(OnlineServiceTests.Service(slave).ReadOnlineValues(ref batch, null));
            Assert.Equal(string.Empty, batch[0].Item2);
            Assert.Equal(SimulatedDrive.ABORT_NO_OBJECT.ToString("X"), batch[1].Item2);
        }

        [Fact]
        public void LongValue_IsReadInSegments()
        {
            var slave = new Slave();
            SimulatedDrive drive = OnlineServiceTests.Attach(slave);
            drive.SegmentSize = 4;
            drive.Set(0x1008, 0, System.Text.Encoding.ASCII.GetBytes("Servo 7 axis"));
            IODItemObject name = OnlineServiceTests.Load(slave).FindItemObject(0x1008, 0);

            Assert.True(OnlineServiceTests.Service(slave).TryReadOnlineValue(ref name, null, out string abortCode), abortCode);
            Assert.Equal("Servo 7 axis", name.CurrentValue);
            Assert.Equal(3, drive.Requests.Count(r => r.StartsWith("read 1008:0")));
        }

        [Fact]
        public void ReadOnlyParameter_IsNotWritten()
        {
            var slave = new Slave();
            SimulatedDrive drive = OnlineServiceTests.Attach(slave);
            drive.Set(0x1000, 0, 1, 2, 3, 4);
            IODItemObject deviceType = OnlineServiceTests.Load(slave).FindItemObject(0x1000, 0);
            deviceType.Value = "5";

            Assert.False(OnlineServiceTests.Service(slave).WriteOnlineValue(deviceType, null, out string abortCode));
            Assert.Empty(drive.Requests);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, drive.Get(0x1000, 0));
        }

        [Fact]
        public void ControllerThatIsNotConnected_FailsTheTransfer_AndAServiceWithoutMasterSendsNothing()
        {
            var slave = new Slave();
            IODItemObject speed = OnlineServiceTests.Load(slave).FindItemObject(0x2000, 0);

            Assert.Throws<CommunicationFailedException>(() => OnlineServiceTests.Service(slave).TryReadOnlineValue(ref speed, null, out string abortCode));

            ICoEOnlineService noMaster = ComponentManager.Singleton.CreateInstance<ICoEOnlineServiceFactory>(new Guid("DF6EC4C9-9B13-4EE9-9939-03C7B6987380")).Create();
            noMaster.InitService(Guid.Empty, slave.Drive, OnlineServiceTests.SLAVE_ADDRESS);
            Assert.False(noMaster.TryReadOnlineValue(ref speed, null, out string _));
        }
    }
}
