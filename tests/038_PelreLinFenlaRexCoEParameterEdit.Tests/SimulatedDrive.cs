using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>
    /// The controller of the project with an EtherCAT drive behind it (a simulated one): it answers the EtherCAT service
    /// (group 0x17) with CoE object dictionary reads and writes of the drive at its slave address, in segments of at most
    /// <see cref="SegmentSize"/> bytes; an object it does not have is answered with the abort code 0x06020000.
    /// </summary>
    class SimulatedDrive : IOnlineDevice3
    {
        internal const uint ABORT_NO_OBJECT = 0x06020000;

        /// <summary>The drive's objects: (index, sub index) to the bytes of the value (little-endian).</summary>
        internal readonly Dictionary<Tuple<ushort, byte>, byte[]> Objects = new Dictionary<Tuple<ushort, byte>, byte[]>();
        internal readonly ushort SlaveAddress;
        internal int SegmentSize = 255;
        /// <summary>The CoE requests received: "read/write index:sub (slave address)".</summary>
        internal readonly List<string> Requests = new List<string>();

        object _token;
        bool _connected;

        internal SimulatedDrive(ushort slaveAddress)
        {
            SlaveAddress = slaveAddress;
        }

        internal void Set(ushort index, byte subIndex, params byte[] value) => Objects[Tuple.Create(index, subIndex)] = value;

        internal byte[] Get(ushort index, byte subIndex) => Objects.TryGetValue(Tuple.Create(index, subIndex), out byte[] value) ? value : null;

        public bool IsConnected => _connected || _token != null;
        public void Connect() { _connected = true; }
        public void Disconnect() { _connected = false; }
        public void SharedConnect(object token) { _token = token; }
        public void SharedDisconnect(object token) { if (token == _token) _token = null; }
        public IFileUpload CreateFileUpload(System.IO.Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }
        public IFileDownload CreateFileDownload(System.IO.Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }
        public IDirectoryFunctionService CreateDirFunctionService() { throw new NotSupportedException(); }
        public ILoggerServiceHandler CreateLoggerServiceHandler() { throw new NotSupportedException(); }
        public string[] ReadApplicationList() { throw new NotSupportedException(); }
        public void DeleteApplication(string stApplicationName) { throw new NotSupportedException(); }
        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);

        /// <summary>The write in progress (its data so far) of a segmented write.</summary>
        readonly List<byte> _writing = new List<byte>();

        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
        {
            var request = (TaggedServiceWriter)service;
            var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
            IServiceTagReader top = Tags(new ServiceReader(request.GetContent()).GetEnumerator()).Single(t => t.TagId == 0x81);
            IServiceTagReader[] parts = Tags(top.GetEnumerator()).ToArray();
            byte[] header = parts.Single(p => p.TagId == 0x01).ReadBytes();
            byte[] coe = parts.Single(p => p.TagId == 0x03).ReadBytes();
            ushort slaveAddress = BitConverter.ToUInt16(header, 4);
            byte[] reference = header.Skip(6).Take(16).ToArray();
            byte command = coe[0];
            ushort index = BitConverter.ToUInt16(coe, 2);
            byte subIndex = coe[4];
            ushort completeSize = BitConverter.ToUInt16(coe, 6);
            ushort offset = BitConverter.ToUInt16(coe, 8);
            byte packetSize = coe[10];
            Requests.Add(string.Format("{0} {1:X4}:{2} ({3})", command == 0 ? "read" : "write", index, subIndex, slaveAddress));

            byte[] answer;
            byte[] value = slaveAddress == SlaveAddress ? Get(index, subIndex) : null;
            if (value == null)
                answer = Answer(4, index, subIndex, 4, 0, BitConverter.GetBytes(ABORT_NO_OBJECT));
            else if (command == 0)
            {
                byte[] segment = value.Skip(offset).Take(SegmentSize).ToArray();
                answer = Answer(2, index, subIndex, (ushort)value.Length, offset, segment);
            }
            else
            {
                if (offset == 0)
                    _writing.Clear();
                _writing.AddRange(coe.Skip(11).Take(packetSize));
                if (_writing.Count >= completeSize)
                    Set(index, subIndex, _writing.ToArray());
                answer = Answer(3, index, subIndex, completeSize, offset, new byte[0]);
            }

            IComplexNodeWriter tag = reply.AddComplexTag(0x81);
            tag.AddDataTag(0x02, ContentAlignment.Align40).Write(reference);
            tag.AddDataTag(0x04, ContentAlignment.Align40).Write(answer);
            return new Reply(asyncState, new ServiceReader(reply.GetContent()));
        }

        static byte[] Answer(byte command, ushort index, byte subIndex, ushort completeSize, ushort offset, byte[] data)
        {
            var answer = new List<byte> { command, 0 };
            answer.AddRange(BitConverter.GetBytes(index));
            answer.Add(subIndex);
            answer.Add(0);
            answer.AddRange(BitConverter.GetBytes(completeSize));
            answer.AddRange(BitConverter.GetBytes(offset));
            answer.Add((byte)data.Length);
            answer.AddRange(data);
            return answer.ToArray();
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
            internal Reply(object state, IServiceReader reader) { AsyncState = state; Reader = reader; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle => new ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }
    }
}
