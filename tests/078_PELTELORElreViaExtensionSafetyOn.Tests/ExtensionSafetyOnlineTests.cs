using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline.Tests
{
    /// <summary>
    /// The part's classes are internal (its entry classes, which use them, are host): the tests reach
    /// them by name in the assembly that the plug-in cache loads.
    /// </summary>
    public class ExtensionSafetyOnlineTests
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Assembly s_part = typeof(DeviceOwnerList).Assembly;

        static Type PartType(string stName)
        {
            return s_part.GetType("PELTELOR.ElreVia.ExtensionSafetyOnline." + stName, true);
        }

        static object CallStatic(string stType, string stMethod, params object[] args)
        {
            return PartType(stType).GetMethod(stMethod, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        static object Create(string stType, params object[] args)
        {
            return Activator.CreateInstance(PartType(stType), BindingFlags.Instance | BindingFlags.NonPublic, null, args, null);
        }

        [Fact]
        public void LogOptions_AreCommandLineOptionsOfTheProgram_AppendByDefault()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var names = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICommandLineOptionDescription).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ICommandLineOptionDescription>(g))
                .ToDictionary(o => o.CmdName);

            Assert.Equal(string.Empty, names["SNCLog"].DefaultValue);
            Assert.Equal("true", names["SNCLogAppend"].DefaultValue);
            // This test process is started without the switches: no log file, and logs would be appended.
            Assert.Null(CallStatic("ServiceDebugHelper", "GetLogPath"));
            Assert.Equal(true, CallStatic("ServiceDebugHelper", "DoLogAppend"));
        }

        [Fact]
        public void ServiceResult_CompletedOnAWorker_CallsBackOnTheWindowThread_AndErrorsAreLogged()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
            IntPtr handle = engine.Frame.Form.Handle;

            int nCallbackThread = -1;
            IAsyncResult called = null;
            var result = (IAsyncResult)Create("ExecuteServiceAsyncResult", 7u, (AsyncCallback)(r => { called = r; nCallbackThread = Thread.CurrentThread.ManagedThreadId; }), "state");
            var worker = new Thread(() => result.GetType().GetMethod("SetComplete", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(result, new object[] { false, null }));
            worker.Start();

            Assert.True(result.AsyncWaitHandle.WaitOne());
            for (int i = 0; i < 500 && called == null; i++)
                result.AsyncWaitHandle.WaitOne(10, false);
            worker.Join();

            Assert.Same(result, called);
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, nCallbackThread);
            Assert.True(result.IsCompleted);
            Assert.False(result.CompletedSynchronously);
            Assert.Equal("state", result.AsyncState);

            string stLog = Path.Combine(Path.GetTempPath(), "078test_" + Guid.NewGuid().ToString("N"), "snc.log");
            object logger = Create("Logger", stLog, false);
            CallStatic("ServiceDebugHelper", "LogSvcError", logger, (ushort)1, (ushort)3, "1.2", (ushort)2, 7u);
            CallStatic("ServiceDebugHelper", "DbgWriteGlbError", logger, (ushort)2, (ushort)3, "1.2", (ushort)0x0300, 7u);

            string[] lines = File.ReadAllLines(stLog);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("SNC -> RET CheckSubNodeSvc: busType:3, adr:1.2, error:2: the F-SPS address is invalid!!", lines[0]);
            Assert.EndsWith("SNC -> GLOBERR TransmitSvc Id 7: busType:3, adr:1.2, error:768: tag is missing!!", lines[1]);
        }
    }
}
