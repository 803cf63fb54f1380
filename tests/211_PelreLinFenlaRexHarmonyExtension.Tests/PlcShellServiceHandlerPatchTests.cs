using System;
using System.Diagnostics;
using PELTELOR.ElreVia.OnlineManager;
using PelreLin.FenlaRex.HarmonyExtension.PLCShellServiceHandlerPatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class PlcShellServiceHandlerPatchTests
    {
        [Fact]
        public void ShellCommandWithoutReply_EndsAfterTenSeconds()
        {
            PatchHub.Raise(EventId.AllSystemInstancesAvailable);
            var handler = new PLCShellServiceHandler();
            IAsyncResult pending = handler.BeginExecuteShellCommand(null, null, "plcload");
            Stopwatch watch = Stopwatch.StartNew();

            Assert.Null(handler.EndExecuteShellCommand(pending));
            Assert.InRange(watch.Elapsed.TotalSeconds, 9.5, 20);
        }
    }
}
