using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

// The tests share one host (its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.RetainSetting.Tests
{
    /// <summary>
    /// Jobs of 063: the addresses of retain/persistent variables and their compile check. (The retain setting page is WPF: its
    /// factory and view model reach the WPF control and do not run under Mono.)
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
