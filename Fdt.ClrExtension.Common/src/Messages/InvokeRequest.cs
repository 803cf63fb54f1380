// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;

namespace Fdt.ClrExtension.Common.Messages
{
    /// <summary>
    /// One call on a remote object. An asynchronous call carries the id under which the remote side reports progress
    /// and completion to the ReverseInvokeProxy; events of the remote object go there too.
    /// </summary>
    public class InvokeRequest
    {
        public InvokeRequest(ObjectReference target, InvokeKind kind, string memberName, object[] parameters,
                             Guid asyncInvokeId, IReverseInvokeProxy reverseInvokeProxy)
        {
            Target = target;
            Kind = kind;
            MemberName = memberName;
            Parameters = parameters;
            AsyncInvokeId = asyncInvokeId;
            ReverseInvokeProxy = reverseInvokeProxy;
        }

        public ObjectReference Target { get; private set; }

        public InvokeKind Kind { get; private set; }

        public string MemberName { get; private set; }

        public object[] Parameters { get; private set; }

        public Guid AsyncInvokeId { get; private set; }

        public IReverseInvokeProxy ReverseInvokeProxy { get; private set; }
    }
}
