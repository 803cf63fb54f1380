// The part's own missing code (Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting), written for this build from
// its caller (166's project-constraints verifier, after location); not the vendor's own file. Compiled into 166_Hadron.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using CodeObject;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    /// <summary>
    /// Verifies the events routing of the project's Hadron CPU: a variable may not be both the input of a row and the
    /// output of a row (an event routed back into the routing). Each such variable is reported once, as a compile error on
    /// the CPU.
    /// </summary>
    public class EventsRountingCrossSettingVerifier
    {
        private readonly int projectHandle;

        public EventsRountingCrossSettingVerifier(int projectHandle)
        {
            this.projectHandle = projectHandle;
        }

        public void Verify()
        {
            var project = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle);
            if (project == null)
                return;
            var cpuStub = AP.NextoHX.GetCpuDeviceFrom(Stubber.ToStub(project, project.ActiveApplication));
            if (cpuStub == null)
                return;

            var adapter = new DeviceAdapter();
            adapter.AddDeviceBindType(typeof(CpuEventsRoutingBinding));
            var rows = adapter.LoadDevices(cpuStub).OfType<ICpuEventsRoutingBinding>().ToList();
            var inputs = new HashSet<string>(rows.Select(r => r.InputVariableName).Where(n => !string.IsNullOrWhiteSpace(n)), StringComparer.OrdinalIgnoreCase);
            var crossed = rows.Select(r => r.OutputVariableName).Where(n => !string.IsNullOrWhiteSpace(n) && inputs.Contains(n))
                .Distinct(StringComparer.OrdinalIgnoreCase);
            foreach (var name in crossed)
            {
                CompilationMessageStore.AddMessage(new Message(projectHandle, cpuStub.ObjectGuid,
                    string.Format(CultureInfo.InvariantCulture, Strings.EventsRoutingCrossSetting_Crossed, name), Severity.Error));
            }
        }
    }
}
