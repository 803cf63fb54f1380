using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Commission.Tests
{
    /// <summary>
    /// A language model builder for the tests (the stand-in host has none): every call is written to one log as
    /// "Method(arg, arg)", and every node it makes is such a recording proxy too.
    /// </summary>
    class Recorder : RealProxy
    {
        readonly List<string> _log;

        Recorder(Type type, List<string> log) : base(type)
        {
            _log = log;
        }

        public static ILanguageModelBuilder5 NewBuilder(List<string> log)
        {
            return (ILanguageModelBuilder5)new Recorder(typeof(ILanguageModelBuilder5), log).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var method = (System.Reflection.MethodInfo)call.MethodBase;
            _log.Add(method.Name + "(" + string.Join(", ", call.Args.Select(Text)) + ")");
            object result = null;
            if (method.ReturnType.IsInterface)
                result = new Recorder(method.ReturnType, _log).GetTransparentProxy();
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        static string Text(object arg)
        {
            if (arg is System.Collections.IEnumerable items && !(arg is string))
                return "[" + string.Join(", ", items.Cast<object>().Select(Text)) + "]";
            return arg == null ? "null" : RemotingServices.IsTransparentProxy(arg) ? "node" : arg.ToString();
        }
    }

    static class RemotingServices
    {
        public static bool IsTransparentProxy(object o) => System.Runtime.Remoting.RemotingServices.IsTransparentProxy(o);
    }
}
