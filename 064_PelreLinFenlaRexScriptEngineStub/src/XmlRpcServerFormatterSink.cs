using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Xml;

namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// Turns an XML-RPC request (methodCall) into a call of the well-known object at the request's
    /// URI, and its return value or exception into the XML-RPC response (methodResponse, or a
    /// fault with the codes of the XML-RPC fault code interoperability list).
    /// </summary>
    internal class XmlRpcServerFormatterSink : IServerChannelSink
    {
        private const int PARSE_ERROR = -32700;
        private const int METHOD_NOT_FOUND = -32601;
        private const int INVALID_PARAMS = -32602;
        private const int APPLICATION_ERROR = -32500;

        private readonly IServerChannelSink _next;

        public XmlRpcServerFormatterSink(IServerChannelSink next)
        {
            _next = next;
        }

        public IServerChannelSink NextChannelSink
        {
            get { return _next; }
        }

        public IDictionary Properties
        {
            get { return null; }
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg,
            ITransportHeaders requestHeaders, Stream requestStream, out IMessage responseMsg,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            if (requestMsg != null)
            {
                // Read already by an earlier sink.
                return _next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                    out responseMsg, out responseHeaders, out responseStream);
            }

            var output = new MemoryStream();
            responseMsg = null;
            responseHeaders = new TransportHeaders();
            responseHeaders["Content-Type"] = "text/xml; charset=utf-8";
            responseStream = output;

            string methodName;
            object[] args;
            try
            {
                ReadRequest(requestStream, out methodName, out args);
            }
            catch (Exception ex) when (ex is XmlException || ex is FormatException)
            {
                WriteFault(output, PARSE_ERROR, ex.Message);
                return ServerProcessing.Complete;
            }

            string uri = (string)requestHeaders["__RequestUri"];
            Type type = RemotingServices.GetServerTypeForUri(uri);
            MethodInfo method = type == null ? null : type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null || method.DeclaringType != type)
            {
                WriteFault(output, METHOD_NOT_FOUND, string.Format(CultureInfo.InvariantCulture, "No method '{0}' at '{1}'.", methodName, uri));
                return ServerProcessing.Complete;
            }
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length != args.Length)
            {
                WriteFault(output, INVALID_PARAMS, string.Format(CultureInfo.InvariantCulture, "'{0}' takes {1} parameters, not {2}.", methodName, parameters.Length, args.Length));
                return ServerProcessing.Complete;
            }
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = Convert.ChangeType(args[i], parameters[i].ParameterType, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                WriteFault(output, INVALID_PARAMS, ex.Message);
                return ServerProcessing.Complete;
            }

            var call = new MethodCall(new[]
            {
                new Header("__Uri", uri),
                new Header("__MethodName", method.Name),
                new Header("__MethodSignature", parameters.Select(p => p.ParameterType).ToArray()),
                new Header("__TypeName", type.AssemblyQualifiedName),
                new Header("__Args", args)
            });
            IMessage reply;
            ITransportHeaders replyHeaders;
            Stream replyStream;
            _next.ProcessMessage(sinkStack, call, requestHeaders, null, out reply, out replyHeaders, out replyStream);
            var ret = (IMethodReturnMessage)reply;
            if (ret.Exception != null)
            {
                Exception ex = ret.Exception is TargetInvocationException && ret.Exception.InnerException != null ? ret.Exception.InnerException : ret.Exception;
                WriteFault(output, APPLICATION_ERROR, ex.Message);
            }
            else
            {
                WriteResponse(output, ret.ReturnValue);
            }
            return ServerProcessing.Complete;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers, Stream stream)
        {
            throw new NotSupportedException("XML-RPC calls are answered at once.");
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers)
        {
            return null;
        }

        #region XML-RPC

        /// <summary>Reads methodCall: the method name and the parameters (string, int, i4, boolean, double).</summary>
        private static void ReadRequest(Stream stream, out string methodName, out object[] args)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "methodCall")
            {
                throw new FormatException("The request is no XML-RPC methodCall.");
            }
            XmlNode name = root.SelectSingleNode("methodName");
            if (name == null || name.InnerText.Trim().Length == 0)
            {
                throw new FormatException("The methodCall names no method.");
            }
            methodName = name.InnerText.Trim();
            args = root.SelectNodes("params/param/value").Cast<XmlNode>().Select(ReadValue).ToArray();
        }

        private static object ReadValue(XmlNode value)
        {
            XmlElement typed = value.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (typed == null)
            {
                // A value without type element is a string.
                return value.InnerText;
            }
            string text = typed.InnerText;
            switch (typed.Name)
            {
                case "string":
                    return text;
                case "int":
                case "i4":
                    return int.Parse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                case "boolean":
                    switch (text.Trim())
                    {
                        case "1": return true;
                        case "0": return false;
                        default: throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is no XML-RPC boolean.", text));
                    }
                case "double":
                    return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                default:
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "XML-RPC values of type '{0}' are not taken.", typed.Name));
            }
        }

        private static void WriteResponse(Stream stream, object value)
        {
            using (XmlWriter writer = CreateWriter(stream))
            {
                writer.WriteStartElement("methodResponse");
                writer.WriteStartElement("params");
                writer.WriteStartElement("param");
                WriteValue(writer, value);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            stream.Position = 0;
        }

        private static void WriteFault(Stream stream, int code, string message)
        {
            using (XmlWriter writer = CreateWriter(stream))
            {
                writer.WriteStartElement("methodResponse");
                writer.WriteStartElement("fault");
                writer.WriteStartElement("value");
                writer.WriteStartElement("struct");
                writer.WriteStartElement("member");
                writer.WriteElementString("name", "faultCode");
                WriteValue(writer, code);
                writer.WriteEndElement();
                writer.WriteStartElement("member");
                writer.WriteElementString("name", "faultString");
                WriteValue(writer, message);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            stream.Position = 0;
        }

        private static void WriteValue(XmlWriter writer, object value)
        {
            writer.WriteStartElement("value");
            if (value is int)
            {
                writer.WriteElementString("int", ((int)value).ToString(CultureInfo.InvariantCulture));
            }
            else if (value is bool)
            {
                writer.WriteElementString("boolean", (bool)value ? "1" : "0");
            }
            else if (value is double)
            {
                writer.WriteElementString("double", ((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteElementString("string", value == null ? string.Empty : value.ToString());
            }
            writer.WriteEndElement();
        }

        private static XmlWriter CreateWriter(Stream stream)
        {
            return XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new System.Text.UTF8Encoding(false), CloseOutput = false });
        }

        #endregion
    }
}
