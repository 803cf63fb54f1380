using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Protocols.PreventModification;
using Xunit;
using Device = CodeBase.Tests.Device;
using Parameter = CodeBase.Tests.Parameter;

namespace Hadron.Tests
{
    public class UpdateProgramTests
    {
        class Application : PELTELOR.ElreVia.ApplicationObject.IApplicationObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        static Parameter Param(string value, string baseType) => new Parameter { Id = 0, Value = value, DefaultValue = value, BaseType = baseType };

        static Parameter Header(long id, int count)
        {
            var header = new Parameter { Id = id, BaseType = "HEADER" };
            header.Elements["FirstParameterId"] = Param((id + 2).ToString(), "UDINT");
            header.Elements["Count"] = Param(count.ToString(), "UDINT");
            return header;
        }

        static Parameter Row(long id, params (string name, string value, string baseType)[] elements)
        {
            var row = new Parameter { Id = id, BaseType = "ENTRY" };
            foreach (var (name, value, baseType) in elements)
                row.Elements[name] = Param(value, baseType);
            return row;
        }

        static Guid AddPou(int handle, Guid parent, string name)
        {
            var pou = ComponentManager.Singleton.CreateInstance<IPOUObject>(new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}"));
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = "PROGRAM " + name;
            pou.Implementation = ComponentManager.Singleton.CreateInstance<ISTImplementationObject>(new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}"));
            return SystemInstances.ObjectMgr.AddObject(handle, parent, Guid.NewGuid(), pou, name, -1);
        }

        static string Code(int handle, Guid pou) =>
            ((ISTImplementationObject)((IPOUObject)SystemInstances.ObjectMgr.GetObjectToRead(handle, pou).Object).Implementation).TextDocument.Text;

        [Fact]
        public void BeforeCompileTheProtectedAlarmAndEngineeringProgramsAreWrittenFromTheCpuRows()
        {
            HadronTests.Start();
            IProjects projects = SystemInstances.Engine.Projects;
            int handle = projects.CreateProject("hadron" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var hxt = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository>().CreateDeviceIdentification(4096, "HX-T", "1.0.0.0");
            Guid plc = SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestDevice(hxt), "HX-T", -1);
            var cpu = new Device("074B HX3040");
            var connector = new CodeBase.Tests.Connector { Device = cpu, Interface = "Hadron.CPU" };
            connector.Parameters.AddRange(new[]
            {
                Header(30000, 2),
                Row(30002, ("Alarm", "'GVL.high'", "STRING"), ("Input", "'GVL.level'", "STRING"), ("Setpoint", "'GVL.max'", "STRING"), ("AlarmType", "0", "INT")),
                Row(30003, ("Alarm", "'GVL.low'", "STRING"), ("Input", "'GVL.level'", "STRING"), ("Setpoint", "'GVL.min'", "STRING"), ("AlarmType", "1", "INT")),
                Header(31000, 1),
                Row(31002, ("Input", "'GVL.raw'", "STRING"), ("Engineering", "'GVL.eng'", "STRING"), ("InputMin", "0", "REAL"),
                    ("InputMax", "27648", "REAL"), ("EngMin", "0", "REAL"), ("EngMax", "100", "REAL")),
                Header(32000, 0), // events routing (no rows)
            });
            ((CodeBase.Tests.Connectors)cpu.Connectors).Add(connector);
            SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), cpu, "CPU", -1);
            Guid application = SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new Application(), "App", -1);
            projects.PrimaryProject.ActiveApplication = application;
            Guid alarmPrg = AddPou(handle, application, "AlarmPrg");
            Guid engineeringPrg = AddPou(handle, application, "EngineeringPrg");
            var guard = ComponentManager.Singleton.GetSystemInstance<IPreventObjectModification>();
            guard.Add(handle, alarmPrg, ModificationOption.None);

            // Closed after, so that the next test's project is again the first one opened (GenerateCode looks for that).
            try
            {
                SystemInstances.LanguageModelMgr.Compile(application);

                Assert.Equal("GVL.high := GVL.level > GVL.max;\r\n\r\nGVL.low := GVL.level < GVL.min;\r\n\r\n", Code(handle, alarmPrg));
                Assert.Equal("GVL.eng := GVL.raw * LINE0_MF + LINE0_AF;\r\n", Code(handle, engineeringPrg));
                var declaration = ((ITextVarDeclObject)((IPOUObject)SystemInstances.ObjectMgr.GetObjectToRead(handle, engineeringPrg).Object).Interface).TextDocument.Text;
                Assert.Contains("LINE0_MF : REAL := (REAL#100 - REAL#0) / REAL#27648;", declaration);
                // The guard protects the program again after the update.
                Assert.Equal(ModificationOption.None, guard.GetModificationOption(handle, alarmPrg));
            }
            finally { projects.PrimaryProject.Close(); }
        }

        [Fact]
        public void AProtectedProgramThatIsNotInStIsProtectedAgainAfterTheFailedUpdate()
        {
            HadronTests.Start();
            IProjects projects = SystemInstances.Engine.Projects;
            int handle = projects.CreateProject("hadron" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var hxt = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository>().CreateDeviceIdentification(4096, "HX-T", "1.0.0.0");
            Guid plc = SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestDevice(hxt), "HX-T", -1);
            SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new Device("074B HX3040"), "CPU", -1);
            Guid application = SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new Application(), "App", -1);
            projects.PrimaryProject.ActiveApplication = application;
            // An alarm program the user wrote in another language than ST: it has no ST implementation.
            var pou = ComponentManager.Singleton.CreateInstance<IPOUObject>(new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}"));
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = "PROGRAM AlarmPrg";
            Guid alarmPrg = SystemInstances.ObjectMgr.AddObject(handle, application, Guid.NewGuid(), pou, "AlarmPrg", -1);
            var guard = ComponentManager.Singleton.GetSystemInstance<IPreventObjectModification>();
            guard.Add(handle, alarmPrg, ModificationOption.None);

            try
            {
                Record.Exception(() => SystemInstances.LanguageModelMgr.Compile(application));
                Assert.Equal(ModificationOption.None, guard.GetModificationOption(handle, alarmPrg));
            }
            finally { projects.PrimaryProject.Close(); }
        }
    }
}
