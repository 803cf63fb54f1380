using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FenlaRex.HighSpeedIO.Tests
{
    /// <summary>An application object of the host (its plug-in is not in the repository): the object compiles are made for.</summary>
    public class TestApplication : PELTELOR.ElreVia.ApplicationObject.IApplicationObject
    {
        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }
    }

    /// <summary>Job: the compile validators of the high-speed IO settings (run by 044's config compiler after a compile).</summary>
    public class ValidatorTests
    {
        static IMessage[] Compile(Hsio hsio)
        {
            Guid app = SystemInstances.ObjectMgr.AddObject(hsio.Project.Handle, hsio.Controller, Guid.NewGuid(), new TestApplication(), "Application", -1);
            SystemInstances.LanguageModelMgr.Compile(app);
            var compiler = (IValidationResult)ComponentManager.Singleton.GetSystemInstance("PelreLin.FenlaRex.Core.ConfigCompiler");
            return compiler.Messages.ToArray();
        }

        [Fact]
        public void Compile_ReportsAFunctionDeviceThatTheBuiltInIOConfigurationDoesNotUse()
        {
            var hsio = new Hsio();
            hsio.AddModule(hsio.BuiltInIO, "DIO", "DIO");
            // a counter outside the pulse encoder: no counter function is in use, its device is left over
            hsio.AddModule(hsio.BuiltInIO, "CNT", "Counter 0");

            IMessage message = Assert.Single(Compile(hsio));
            Assert.Equal(Severity.Error, message.Severity);
            Assert.Equal(hsio.BuiltInIO, message.ObjectGuid);
            Assert.Contains("CNT (ID 7002 0332, type 4096)", message.Text);
        }

        [Fact]
        public void Compile_AcceptsAFunctionWhoseDeviceIsInPlace()
        {
            var hsio = new Hsio();
            hsio.AddModule(hsio.BuiltInIO, "DIO", "DIO");
            hsio.AddModule(hsio.AddModule(hsio.BuiltInIO, "PE", "Pulse Encoder"), "TMR", "Timer 0");

            Assert.Empty(Compile(hsio));
        }
    }
}
