using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

// The tests share one host (its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.RetainSetting.Tests
{
    /// <summary>
    /// Jobs of 063: the retain setting page's view model (its WPF control does not run under Mono) on controllers its retain
    /// definition names; the addresses of retain/persistent variables and their compile check.
    /// </summary>
    public class RetainSettingTests
    {
        static readonly Guid GUID_COMPILE_VALIDATOR = new Guid("{EF12FF26-D2EC-4010-8799-5E919E94E36C}");

        static RetainSettingTests()
        {
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
        }

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>Job "retain page": the page's view model on the AX-332 of the definition reads and writes its retain parameters.</summary>
        [Fact]
        public void RetainPage_ShowsForANamedControllerAndWritesItsStartAddress()
        {
            var frame = Controller("7002 0332", mode: "1");
            var vm = new ViewModel.RetainSettingsVM(frame);

            Assert.True(vm.IsSupported);
            Assert.Equal(ViewModel.RetainMode.MDev, vm.RetainMemoryMode);
            Assert.Equal("100", vm.StartAddress);
            Assert.NotEmpty(vm.ValidateStartAddress("201"));
            Assert.Empty(vm.ValidateStartAddress("200"));
            vm.StartAddress = "150";
            Assert.Equal("150", frame.GetDeviceObject(false).DeviceParameterSet.GetParameter(55011).Value);
        }

        /// <summary>A controller the definition does not name gets no page; in retain-variable mode the start address is not range-checked.</summary>
        [Fact]
        public void RetainPage_NotForOtherControllersAndNoRangeInRetainVariableMode()
        {
            Assert.False(new ViewModel.RetainSettingsVM(Controller("7002 0900", mode: "1")).IsSupported);
            var vm = new ViewModel.RetainSettingsVM(Controller("7002 0300", mode: "0"));
            Assert.Equal(ViewModel.RetainMode.RetainVar, vm.RetainMemoryMode);
            Assert.Empty(vm.ValidateStartAddress("5000"));
        }

        /// <summary>A controller (type 4096, the id) in a new project, with the retain parameters its description gives (start 100..200).</summary>
        static Frame Controller(string stId, string mode)
        {
            var project = SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "retain" + Guid.NewGuid().ToString("N") + ".project"), true);
            var device = (PELTELOR.ElreVia.DeviceObject.IDeviceObject)ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { "4096", stId, "1.0.0.0" });
            var set = device.DeviceParameterSet;
            foreach (var (id, value) in new[] { (55010L, mode), (55011L, "100"), (55012L, "200"), (55013L, "4") })
            {
                var parameter = set.AddParameter(id, "P" + id, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.NoChannel, "std:UDINT");
                parameter.Value = value;
                ((PELTELOR.ElreVia.DeviceObject.IDataElement7)parameter).SetDefaultValue(value);
            }
            return new Frame(project.Handle, SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), device, "PLC", -1));
        }

        /// <summary>The device editor the page sits in: it gives the controller (to change, through the object manager).</summary>
        class Frame : PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame
        {
            readonly int _nProject;
            readonly Guid _guid;
            public Frame(int nProject, Guid guid) { _nProject = nProject; _guid = guid; }
            public PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDeviceObject(bool bToModify) =>
                (PELTELOR.ElreVia.DeviceObject.IDeviceObject)(bToModify ? SystemInstances.ObjectMgr.GetObjectToModify(_nProject, _guid) : SystemInstances.ObjectMgr.GetObjectToRead(_nProject, _guid)).Object;
            public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
        }

        /// <summary>Job "assign memory addresses": a free address after the assigned blocks, aligned to the granularity.</summary>
        [Fact]
        public void AddressAssignment_TakesTheFirstFreeAlignedGap()
        {
            var helper = new RetainSettingHelper();
            var assigned = Assigned((100, 4), (104, 2));

            Assert.Equal(108u, helper.ComputeAvailableMemAddr(assigned, 111, 4, 100, 4));
            // a gap below the first block is used when it is large enough
            Assert.Equal(96u, helper.ComputeAvailableMemAddr(Assigned((100, 4)), 111, 4, 96, 4));
        }

        /// <summary>Where the aligned start does not fit below the end address, alignment is dropped; where nothing fits, there is no address.</summary>
        [Fact]
        public void AddressAssignment_DropsAlignmentBeforeGivingUp()
        {
            var helper = new RetainSettingHelper();
            var assigned = Assigned((100, 4), (104, 2));

            Assert.Equal(106u, helper.ComputeAvailableMemAddr(assigned, 107, 4, 100, 2));
            Assert.Null(helper.ComputeAvailableMemAddr(assigned, 106, 4, 100, 2));
        }

        /// <summary>A gap before a later block is taken only where the variable ends by the end address.</summary>
        [Fact]
        public void AddressAssignment_KeepsTheVariableWithinTheEndAddress()
        {
            var helper = new RetainSettingHelper();

            Assert.Null(helper.ComputeAvailableMemAddr(Assigned((100, 4), (300, 4)), 111, 4, 100, 12));
        }

        /// <summary>Job "compile validator": with no active application there are no retain settings to check, so it reports nothing.</summary>
        [Fact]
        public void CompileValidator_ChecksNothingWithoutRetainSettings()
        {
            SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "retain" + Guid.NewGuid().ToString("N") + ".project"), true);
            var validator = ComponentManager.Singleton.CreateInstance<ICompileValidator>(GUID_COMPILE_VALIDATOR);
            var result = new Result();

            Assert.False(validator.ValidateAfterCompile(null, result));
            Assert.Empty(result.Messages);
        }

        static List<RetainSettingHelper.VarAssignedMemory> Assigned(params (uint start, int length)[] blocks)
        {
            var list = new List<RetainSettingHelper.VarAssignedMemory>();
            foreach (var block in blocks)
                list.Add(new RetainSettingHelper.VarAssignedMemory(null) { StartPos = block.start, Length = block.length });
            return list;
        }

        class Result : IValidationResult
        {
            public IList<PELTELOR.ElreVia.Core.Messages.IMessage> Messages { get; } = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();
            public void AddMessage(PELTELOR.ElreVia.Core.Messages.IMessage message) => Messages.Add(message);
        }
    }
}
