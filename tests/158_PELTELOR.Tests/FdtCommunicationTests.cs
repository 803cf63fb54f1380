using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using OEMFDTContainer.Runtime.Callbacks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.FdtCommunicationManager.Tests
{
    /// <summary>One test per job of the FDT communication manager, with its classes created by the component manager.</summary>
    public class FdtCommunicationTests
    {
        static FdtCommunicationTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Projects.CreateProject("fdt.project", true);
            // The main window, as the launcher makes it; the channel's messages are added through its message loop.
            SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            SystemInstances.Engine.Frame.Form.Handle.ToString();
        }

        /// <summary>The communication manager: the program makes one only (a second one throws).</summary>
        static readonly Lazy<IEnvironmentCommChannels> s_channels = new Lazy<IEnvironmentCommChannels>(
            () => ComponentManager.Singleton.CreateInstance<IEnvironmentCommChannels>(new Guid("{6A6E8514-C71F-4891-B1DE-3CD17CAEA591}")));

        /// <summary>A DTM: records the answers of the channel.</summary>
        class Dtm : IFdtCommunicationEvents
        {
            internal readonly List<string> Answers = new List<string>();

            public void OnAbort(string communicationReference) { Answers.Add("abort " + communicationReference); }

            public void OnConnectResponse(string invokeId, string response) { Answers.Add("connect " + invokeId + " " + response); }

            public void OnDisconnectResponse(string invokeId, string response) { Answers.Add("disconnect " + invokeId); }

            public void OnTransactionResponse(string invokeId, string response) { Answers.Add("transaction " + invokeId + " " + response); }
        }

        [Fact]
        public void ChannelsPassRequestsToTheProtocolsServiceAndAnswersToTheDtm()
        {
            ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User)
                .CreateSubKey("{C1C52F1C-FD9D-40cd-8E62-D1512B6171C7}")["VerboseMode"] = true;
            IEnvironmentCommChannels channels = s_channels.Value;
            string channelId = Guid.NewGuid().ToString();
            object channel = channels.GetChannelReference(channelId);
            Assert.Same(channel, channels.GetChannelReference(channelId));

            var communication = (IFdtCommunication)channel;
            var dtm = new Dtm();
            Assert.Contains("busCategory=\"" + LoopbackServiceFactory.BUS_CATEGORY.ToString().ToUpperInvariant() + "\"", communication.GetSupportedProtocols());
            Assert.True(communication.ConnectRequest(dtm, "1", LoopbackServiceFactory.BUS_CATEGORY.ToString(), "<Connect/>"));
            string frame = "<TransactionRequest communicationReference=\"" + LoopbackService.COMREF + "\"/>";
            Assert.True(communication.TransactionRequest("2", frame));
            Assert.False(communication.TransactionRequest("3", "<TransactionRequest communicationReference=\"{00000000-0000-0000-0000-000000000001}\"/>"));

            Assert.Equal(new[]
            {
                "connect 1 <ConnectResponse communicationReference=\"" + LoopbackService.COMREF + "\"/>",
                "transaction 2 <TransactionResponse communicationReference=\"" + LoopbackService.COMREF + "\"/>"
            }, dtm.Answers);
            Application.DoEvents();
            IMessageCategory category = FdtCommunicationMessageCategory.Singleton;
            Assert.Equal("FDT Communication", category.Text);
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(category), m => m.Text == "Connect Request...{0}(<callback>, 1, " + LoopbackServiceFactory.BUS_CATEGORY + ", <Connect/>)");

            channels.ReleaseChannelReference(channelId);
            Assert.NotSame(channel, channels.GetChannelReference(channelId));
        }

        [Fact]
        public void ADisconnectResponseWithoutAReferenceGoesToItsRequestAndLeavesAnotherDtmsPendingConnect()
        {
            IEnvironmentCommChannels channels = s_channels.Value;
            object channel = channels.GetChannelReference(Guid.NewGuid().ToString());
            var communication = (IFdtCommunication)channel;
            var connected = new Dtm();
            var pending = new Dtm();
            Assert.True(communication.ConnectRequest(connected, "1", LoopbackServiceFactory.BUS_CATEGORY.ToString(), "<Connect/>"));
            Assert.True(communication.ConnectRequest(pending, "2", LoopbackServiceFactory.BUS_CATEGORY.ToString(), "<ConnectLater/>"));
            Assert.True(communication.DisconnectRequest("3", "<DisconnectLater communicationReference=\"" + LoopbackService.COMREF + "\"/>"));

            // The bus answers the disconnect with a frame whose reference is no guid, then the pending connect.
            ((IFdtCommunicationEvents)channel).OnDisconnectResponse("3", "<DisconnectResponse communicationReference=\"none\"/>");
            ((IFdtCommunicationEvents)channel).OnConnectResponse("2", "<ConnectResponse communicationReference=\"{00000000-0000-0000-0000-000000000002}\"/>");

            Assert.Equal("disconnect 3", connected.Answers.Last());
            Assert.Equal(new[] { "connect 2 <ConnectResponse communicationReference=\"{00000000-0000-0000-0000-000000000002}\"/>" }, pending.Answers);
        }

        /// <summary>
        /// A controller reached over a shared connection: it answers the first request "busy" and the
        /// next one with the reply data for the request's reference number.
        /// </summary>
        class Controller : IOnlineDevice3
        {
            internal readonly List<string> Requests = new List<string>();
            object _token;

            public bool IsConnected { get { return _token != null; } }

            public void Connect() { throw new InvalidOperationException("only shared connections"); }

            public void Disconnect() { }

            public void SharedConnect(object token) { _token = token; }

            public void SharedDisconnect(object token) { if (token == _token) _token = null; }

            public IFileUpload CreateFileUpload(System.IO.Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }

            public IFileDownload CreateFileDownload(System.IO.Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }

            public IDirectoryFunctionService CreateDirFunctionService() { throw new NotSupportedException(); }
            public ILoggerServiceHandler CreateLoggerServiceHandler() { throw new NotSupportedException(); }
            public string[] ReadApplicationList() { throw new NotSupportedException(); }
            public void DeleteApplication(string stApplicationName) { throw new NotSupportedException(); }

            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService)
            {
                return new TaggedServiceWriter(usServiceGroup, usService);
            }

            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
            {
                var request = (TaggedServiceWriter)service;
                IServiceTagReader top = Tags(new ServiceReader(request.GetContent()).GetEnumerator()).Single();
                IServiceTagReader[] parts = Tags(top.GetEnumerator()).ToArray();
                byte[] header = parts[0].ReadBytes();
                byte[] data = parts[1].ReadBytes();
                Requests.Add(string.Format("{0}/{1} module {2}.{3} type {4} data {5}", request.ServiceGroup, request.Service,
                    BitConverter.ToUInt32(header, 0), BitConverter.ToUInt32(header, 4), header[24], BitConverter.ToString(data)));

                var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
                if (Requests.Count == 1)
                {
                    IDataNodeWriter error = reply.AddDataTag(0xff7f, ContentAlignment.Align40);
                    error.Write(new byte[] { 0x0a, 0x00 });
                }
                else
                {
                    IComplexNodeWriter answer = reply.AddComplexTag(0x81);
                    answer.AddDataTag(0x03, ContentAlignment.Align40).Write(header.Skip(8).Take(16).ToArray());
                    answer.AddDataTag(0x04, ContentAlignment.Align40).Write(new byte[] { 0x2a, 0x00 });
                }
                return new Reply(asyncState, new ServiceReader(reply.GetContent()));
            }

            public IServiceReader EndExecuteService(IAsyncResult asyncResult)
            {
                return ((Reply)asyncResult).Reader;
            }

            static IEnumerable<IServiceTagReader> Tags(IServiceTagEnumerator tags)
            {
                while (tags.MoveNext())
                    yield return tags.Current;
            }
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
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        [Fact]
        public void ServiceIsSentResentWhenBusyAndItsReplyReadByTheCallbacks()
        {
            var transport = ComponentManager.Singleton.CreateInstance<IFdtAsyncService>(new Guid("{3D8C8972-DE43-4457-9EBD-4BA59F2AC6B0}"));
            var controller = new Controller();
            var ended = new ManualResetEvent(false);
            ushort usRead = 0;
            IFdtService service = transport.CreateService(7, 1, (FdtServiceTypes)2,
                (writer, s) => writer.Write(new byte[] { 1, 2, 3 }),
                (reader, s) => { usRead = reader.ReadUShort(); return true; },
                result => ended.Set());

            Assert.True(transport.SendAsyncService(controller, service));
            Assert.True(ended.WaitOne(10000), "the service did not end");
            Assert.Equal(42, usRead);
            Assert.Equal(FdtServiceResults.OK, service.ServiceResult);
            Assert.Equal(2, controller.Requests.Count);
            Assert.All(controller.Requests, r => Assert.Equal("16/1 module 7.1 type 2 data 01-02-03-00", r));
            transport.CloseService();
            Assert.False(controller.IsConnected);
        }

        /// <summary>A controller that loses the connection while the reply is fetched.</summary>
        class FailingController : Controller, IOnlineDevice3
        {
            public new IServiceReader EndExecuteService(IAsyncResult asyncResult)
            {
                throw new InvalidOperationException("connection lost");
            }
        }

        [Fact]
        public void ServiceWhoseReplyCannotBeFetchedEndsAsConnectionFailed()
        {
            var transport = ComponentManager.Singleton.CreateInstance<IFdtAsyncService>(new Guid("{3D8C8972-DE43-4457-9EBD-4BA59F2AC6B0}"));
            var controller = new FailingController();
            bool bEnded = false;
            IFdtService service = transport.CreateService(7, 1, (FdtServiceTypes)2,
                (writer, s) => writer.Write(new byte[] { 1, 2, 3 }),
                (reader, s) => true,
                result => bEnded = true);

            Assert.True(transport.SendAsyncService(controller, service));
            Assert.True(bEnded, "the service did not end");
            Assert.Equal(FdtServiceResults.ConnectionFailed, service.ServiceResult);
            transport.CloseService();
        }
    }
}
