using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.ResourceMonitor.Interface;
using PelreLin.FenlaRex.ResourceMonitor.Memory;
using Xunit;

namespace PelreLin.FenlaRex.ResourceMonitor.Tests
{
    /// <summary>
    /// Job: the "Resource Monitor" command and the memory areas it shows per application (the page itself is WPF and does not
    /// run under Mono; its memory areas are the part's own classes, run here).
    /// </summary>
    public class ResourceMonitorTests
    {
        static readonly Guid GUID_COMMAND = new Guid("{1322EA61-EAD2-4E72-A733-60341BF42964}");

        [Fact]
        public void Command_IsListedOnlyWhenTheProjectHasAControllerWithTheResourceMonitor()
        {
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_COMMAND);

            Host.NewProject();
            Assert.True(command.IsVisible(false));
            Assert.False(command.IsVisible(true));

            Host.NewProject("7002 0099");
            Assert.False(command.IsVisible(false));
        }

        [Fact]
        public void InputArea_ListsUsedConflictingAndFreeAddresses()
        {
            Project project = Host.NewProject();
            project.SetTargetSetting(@"memory-layout\input-size", "8");
            var application = project.Application("App");
            application.AddSignature(new PouSignature("PLC_PRG",
                new LocatedVariable("bStart", "%IX0.0", DirectVariableSize.Bit, TypeClass.BOOL, 1),
                new LocatedVariable("byIn", "%IB0", DirectVariableSize.Byte, TypeClass.BYTE, 1),
                new LocatedVariable("wIn", "%IW1", DirectVariableSize.Word, TypeClass.Word, 2)));

            var area = new InputMemoryArea(new List<Guid> { application.ApplicationGuid });
            area.UpdateSpecificMemoryAreaInfo();

            Assert.Equal((8, 3), (area.MaxSize, area.UsedSize));
            IVariableModel start = area.VariableModelList.Single(v => v.Name == "bStart");
            Assert.Equal(VariableStatus.Conflict, start.Status);
            Assert.Equal(new[] { "%IB0" }, start.ConflictVariable);
            Assert.Equal(VariableStatus.Conflict, area.VariableModelList.Single(v => v.Name == "byIn").Status);
            IVariableModel word = area.VariableModelList.Single(v => v.Name == "wIn");
            Assert.Equal((VariableStatus.Used, "%IB2-%IB3", "App.PLC_PRG"), (word.Status, word.AddressRange, word.Scope));
            Assert.Equal(new[] { "%IB1", "%IB4-%IB7" },
                area.VariableModelList.Where(v => v.Status == VariableStatus.Available).Select(v => v.AddressRange).OrderBy(a => a));
        }

        [Fact]
        public void InputArea_CountsABitInTheByteItsAddressNames()
        {
            Project project = Host.NewProject();
            project.SetTargetSetting(@"memory-layout\input-size", "8");
            var application = project.Application("App");
            application.AddSignature(new PouSignature("PLC_PRG", new LocatedVariable("bStop", "%IX0.5", DirectVariableSize.Bit, TypeClass.BOOL, 1)));

            var area = new InputMemoryArea(new List<Guid> { application.ApplicationGuid });
            area.UpdateSpecificMemoryAreaInfo();

            Assert.Equal(new[] { "%IB1-%IB7" }, area.VariableModelList.Where(v => v.Status == VariableStatus.Available).Select(v => v.AddressRange));
        }

        [Fact]
        public void RetainArea_CountsOnlyTheSegmentsFlaggedRetainAndPersistent()
        {
            Project project = Host.NewProject();
            var application = project.Application("App");
            application.AddDataSegment(3, 100, DataSegmentFlags.Retain | DataSegmentFlags.Persistent);
            application.AddDataSegment(3, 20, DataSegmentFlags.Retain | DataSegmentFlags.Persistent);
            application.AddDataSegment(1, 500, DataSegmentFlags.Used);

            var retain = new RetainMemoryArea(new List<Guid> { application.ApplicationGuid });
            retain.UpdateSpecificMemoryAreaInfo();
            var data = new ProgramDataMemoryArea(new List<Guid> { application.ApplicationGuid });
            data.UpdateSpecificMemoryAreaInfo();

            Assert.Equal((3, 120), (retain.AreaIndex, retain.UsedSize));
            Assert.Equal((1, 500), (data.AreaIndex, data.UsedSize));
        }
    }
}
