using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;

namespace ProfibusTests
{
    /// <summary>A parameter of a connector (a value and its id).</summary>
    public class TestParameter : IParameter
    {
        public long Id { get; set; }
        public ChannelType ChannelType => ChannelType.None;
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
        public string Value { get; set; }
        public string DefaultValue => null;
        public string VisibleName => Id.ToString();
        public bool HasSubElements => false;
        public IDataElementCollection SubElements => null;
        public IDataElement this[string stIdentifier] => null;
    }

    public class TestParameterSet : List<IParameter>, IParameterSet2
    {
        public bool Contains(long lId) => GetParameter(lId) != null;
        public IParameter GetParameter(long lId) => this.FirstOrDefault(p => p.Id == lId);
        public void RemoveParameter(long lId) => RemoveAll(p => p.Id == lId);
        public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            var parameter = new TestParameter { Id = lId };
            Add(parameter);
            return parameter;
        }
        public IStringTable StringTable => null;
        public IParameter AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, string stDefault) => throw new NotSupportedException();
        public IParameterSection2[] GetTopLevelSections() => new IParameterSection2[0];
        public IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nIndex) => throw new NotSupportedException();
    }

    public class TestConnector : IConnector
    {
        public TestDevice Device;
        public int ConnectorId { get; set; } = 1;
        public int HostPath => -1;
        public int ModuleType { get; set; }
        public string Interface => "Common.PROFIBUS.DP";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; set; }
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet { get; } = new TestParameterSet();
        public IDeviceObject GetDeviceObject() => Device;
    }

    /// <summary>A device of the project (a controller, a PROFIBUS master or a DP slave) with its connectors.</summary>
    public class TestDevice : IDeviceObject, IConnectorCollection
    {
        readonly List<IConnector> _connectors = new List<IConnector>();

        /// <summary>A device with a connector of the module type (none for 0).</summary>
        public TestDevice(int nModuleType, ConnectorRole role)
        {
            if (nModuleType != 0)
                _connectors.Add(new TestConnector { Device = this, ModuleType = nModuleType, ConnectorRole = role });
        }

        public TestConnector Connector => (TestConnector)_connectors[0];
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification => null;
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => this;
        public IParameterSet DeviceParameterSet { get; } = new TestParameterSet();
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;

        public IConnector this[int nIndex] => _connectors[nIndex];
        public int Count => _connectors.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => _connectors;
        public void CopyTo(Array array, int nIndex) => ((ICollection)_connectors).CopyTo(array, nIndex);
        public IEnumerator GetEnumerator() => _connectors.GetEnumerator();
    }

    /// <summary>
    /// A controller with a PROFIBUS master (reached over a direct connection): it answers the FDT services of the master
    /// for the DP slaves on its bus (data records by slot and index, diagnosis), in the layout the PROFIBUS plug-in sends
    /// and reads. As a controller does, it answers later: the replies come when <see cref="Release"/> is called;
    /// <see cref="Status"/> is the status it answers with (0: done).
    /// </summary>
    public class ProfibusController : IOnlineDevice
    {
        public class Slave
        {
            public byte State = 3;
            public readonly Dictionary<int, byte[]> Records = new Dictionary<int, byte[]>();
            public byte[] Diagnosis = new byte[] { 0x00, 0x0C, 0x00, 0x02, 0x0A, 0x1B };
        }

        public readonly Dictionary<byte, Slave> Slaves = new Dictionary<byte, Slave>();
        public readonly List<string> Requests = new List<string>();
        public byte Status;
        readonly List<Action> _held = new List<Action>();

        public bool IsConnected { get; private set; }
        public void Connect() { IsConnected = true; }
        public void Disconnect() { IsConnected = false; }
        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);

        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
        {
            var request = (TaggedServiceWriter)service;
            IServiceTagReader top = Tags(new ServiceReader(request.GetContent()).GetEnumerator()).Single();
            IServiceTagReader[] parts = Tags(top.GetEnumerator()).ToArray();
            byte[] header = parts[0].ReadBytes();
            byte[] data = parts.Length > 1 ? parts[1].ReadBytes() : new byte[0];
            byte byType = header[24];
            Requests.Add(string.Format("module {0}.{1} type {2}", BitConverter.ToUInt32(header, 0), BitConverter.ToUInt32(header, 4), byType));
            var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
            IComplexNodeWriter answer = reply.AddComplexTag(0x81);
            answer.AddDataTag(0x03, ContentAlignment.Align40).Write(header.Skip(8).Take(16).ToArray());
            answer.AddDataTag(0x04, ContentAlignment.Align40).Write(Answer(byType, data));
            var result = new Reply(asyncState, new ServiceReader(reply.GetContent()));
            _held.Add(() => callback(result));
            return result;
        }

        /// <summary>Gives the held replies.</summary>
        public void Release()
        {
            Action[] held = _held.ToArray();
            _held.Clear();
            foreach (Action reply in held)
                reply();
        }

        byte[] Answer(byte byType, byte[] data)
        {
            var answer = new List<byte> { (byte)(byType + 1), Status };
            Slave slave;
            switch (byType)
            {
                case 6:
                    answer.Add((byte)(Slaves.Values.Any() ? 2 : 1));
                    break;
                case 8:
                    answer.AddRange(new[] { data[0], data[1] });
                    answer.AddRange(Slaves.ContainsKey(data[0]) ? new byte[4] : new byte[] { 0xDE, 0x80, 0xB0, 0x00 });
                    break;
                case 0:
                case 2:
                    answer.AddRange(data.Take(4));
                    byte[] record = null;
                    bool bFound = Slaves.TryGetValue(data[0], out slave) && (byType == 2 || slave.Records.TryGetValue(data[2] * 256 + data[3], out record));
                    answer.AddRange(bFound ? new byte[4] : new byte[] { 0xDE, 0x80, 0xB0, 0x00 });
                    if (byType == 2)
                    {
                        if (bFound)
                            slave.Records[data[2] * 256 + data[3]] = data.Skip(5).Take(data[4]).ToArray();
                        break;
                    }
                    AddPacket(answer, record ?? new byte[0]);
                    break;
                case 4:
                    answer.Add(data[0]);
                    bool bSlave = Slaves.TryGetValue(data[0], out slave);
                    answer.AddRange(bSlave ? new byte[4] : new byte[] { 0xDE, 0x80, 0xB0, 0x00 });
                    AddPacket(answer, bSlave ? slave.Diagnosis : new byte[0]);
                    break;
            }
            return answer.ToArray();
        }

        static void AddPacket(List<byte> answer, byte[] data)
        {
            answer.AddRange(new[] { (byte)(data.Length >> 8), (byte)data.Length, (byte)0, (byte)0, (byte)data.Length });
            answer.AddRange(data);
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult) => ((Reply)asyncResult).Reader;

        static IEnumerable<IServiceTagReader> Tags(IServiceTagEnumerator tags)
        {
            while (tags.MoveNext())
                yield return tags.Current;
        }

        class Reply : IAsyncResult
        {
            internal readonly IServiceReader Reader;

            internal Reply(object state, IServiceReader reader)
            {
                AsyncState = state;
                Reader = reader;
            }

            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle => new ManualResetEvent(true);
            public bool CompletedSynchronously => false;
            public bool IsCompleted => true;
        }
    }

    /// <summary>A DTM: records the answers of its communication.</summary>
    public class TestDtm : Jigfdt.Fdt100.IFdtCommunicationEvents
    {
        public readonly List<string> Answers = new List<string>();
        public void OnAbort(string communicationReference) => Answers.Add("abort");
        public void OnConnectResponse(string invokeId, string response) => Answers.Add("connect " + invokeId + " " + response);
        public void OnDisconnectResponse(string invokeId, string response) => Answers.Add("disconnect " + invokeId + " " + response);
        public void OnTransactionResponse(string invokeId, string response) => Answers.Add("transaction " + invokeId + " " + response);
    }
}
