using System;
using System.Collections.Generic;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Frame;
using Fdt.Frame.Storage;
using Xunit;

namespace FdtClrExtensionCommon.Tests
{
    public class RemoteProxyTests
    {
        /// <summary>
        /// The process holding the real objects, as the test plays it: answers each call with the given function.
        /// </summary>
        private class RemoteSide : IGenericInvocation
        {
            public readonly List<InvokeRequest> Requests = new List<InvokeRequest>();
            public Func<InvokeRequest, object> Answer = request => null;

            public InvokeResult Invoke(InvokeRequest request)
            {
                Requests.Add(request);
                try
                {
                    return new InvokeResult(Answer(request), null);
                }
                catch (Exception e)
                {
                    return new InvokeResult(null, e);
                }
            }
        }

        private class RecordingTable : IManagedObjectTable
        {
            public readonly HashSet<object> KeptAlive = new HashSet<object>();

            public void KeepAlive(object proxy) { KeptAlive.Add(proxy); }

            public void AllowCollection(object proxy) { KeptAlive.Remove(proxy); }
        }

        [Fact]
        public void DatasetCallsGoToTheRemoteObjectAndItsEventsComeBack()
        {
            var formatId = Guid.NewGuid();
            var remote = new RemoteSide { Answer = r => r.MemberName == "FormatId" ? (object)formatId : null };
            var target = new ObjectReference(Guid.NewGuid());
            IDataset dataset = new DatasetRemoteProxy(target, new ManagedObjectTable(null), remote);

            Assert.Equal(formatId, dataset.FormatId);
            dataset.CloseTransaction(true);
            var close = remote.Requests[1];
            Assert.Same(target, close.Target);
            Assert.Equal(InvokeKind.Method, close.Kind);
            Assert.Equal("CloseTransaction", close.MemberName);
            Assert.Equal(new object[] { true }, close.Parameters);

            var committed = 0;
            dataset.TransactionCommitted += (sender, e) => committed++;
            close.ReverseInvokeProxy.OnEventRaised("TransactionCommitted", new object[] { dataset, EventArgs.Empty });
            close.ReverseInvokeProxy.OnEventRaised("TransactionClosed", new object[] { dataset, EventArgs.Empty });
            Assert.Equal(1, committed);
        }

        [Fact]
        public void TopologyAsyncCallEndsWithTheRemoteResult()
        {
            var childTag = Guid.NewGuid();
            var remote = new RemoteSide();
            remote.Answer = r =>
                {
                    if (r.Kind == InvokeKind.BeginAsyncMethod)
                    {
                        r.ReverseInvokeProxy.InvokeAsyncCallback(r.AsyncInvokeId, true);
                    }
                    return r.MemberName == "EndAddChild" ? (object)childTag : null;
                };
            ITopology topology = new TopologyRemoteProxy(new ObjectReference(Guid.NewGuid()), new ManagedObjectTable(null), remote);
            var typeInfo = new TypeInfo();
            var channel = new ChannelReference();
            var predecessor = Guid.NewGuid();
            object calledBackWith = null;

            var asyncResult = topology.BeginAddChild(typeInfo, channel, predecessor, ar => calledBackWith = ar.AsyncState, "state");

            Assert.Equal("state", calledBackWith);
            Assert.True(asyncResult.IsCompleted);
            Assert.Equal(new object[] { typeInfo, channel, predecessor }, remote.Requests[0].Parameters);
            Assert.Equal(childTag, topology.EndAddChild(asyncResult));
            Assert.Equal(remote.Requests[0].AsyncInvokeId, remote.Requests[1].AsyncInvokeId);
        }

        [Fact]
        public void DatasetStaysAliveUntilItsLastHandlerIsRemoved()
        {
            var table = new RecordingTable();
            var proxy = new DatasetRemoteProxy(new ObjectReference(Guid.NewGuid()), table, new RemoteSide());
            IDataset dataset = proxy;
            TransactionStartedEventHandler started = (sender, e) => { };
            TransactionClosedEventHandler closed = (sender, e) => { };

            dataset.TransactionStarted += started;
            dataset.TransactionClosed += closed;
            dataset.TransactionStarted -= started;
            Assert.Contains(proxy, table.KeptAlive);
            dataset.TransactionClosed -= closed;
            Assert.DoesNotContain(proxy, table.KeptAlive);
        }

        [Fact]
        public void RemoteFailuresAndRepeatedCompletionsAreReported()
        {
            var remote = new RemoteSide { Answer = r => { throw new InvalidOperationException("locked"); } };
            IDataset dataset = new DatasetRemoteProxy(new ObjectReference(Guid.NewGuid()), new ManagedObjectTable(null), remote);
            Assert.Equal("locked", Assert.Throws<InvalidOperationException>(() => dataset.StartTransaction()).Message);

            remote.Answer = r => null;
            ISubTopology subTopology = new SubTopologyRemoteProxy(new ObjectReference(Guid.NewGuid()), new ManagedObjectTable(null), remote);
            subTopology.BeginChildRemoved(Guid.NewGuid(), null, null);
            var begin = remote.Requests[remote.Requests.Count - 1];
            begin.ReverseInvokeProxy.InvokeProgressCallback(Guid.NewGuid(), new Fdt.ProgressInfo());
            begin.ReverseInvokeProxy.InvokeAsyncCallback(begin.AsyncInvokeId, true);
            Assert.Throws<KeyNotFoundException>(() => begin.ReverseInvokeProxy.InvokeAsyncCallback(begin.AsyncInvokeId, true));
        }
    }
}
