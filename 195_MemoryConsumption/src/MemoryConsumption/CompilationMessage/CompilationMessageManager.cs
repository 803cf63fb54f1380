/*
 * Adds an informational compile message for the target device after code generation, but only when
 * a memory consumption constraint enables the feature for the application's PLC device.
 * CompilationMessageManager subscribes to the language model manager's AfterGenerateCode event
 * once all system instances are available. Its handler resolves the compiled application from the
 * primary project, finds the PLC device identification and checks the constraints.
 * CompilationMessage is a read-only carrier of project handle, object guid, text and severity.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Messages;
using CodeObject;
using MemoryConsumption.Resources;
using NextoSet;

namespace MemoryConsumption.CompilationMessage
{
	/// <summary>
	/// Registered as a system instance so ELREVIA creates it and calls
	/// OnAllSystemInstancesAvailable once every other instance exists.
	/// </summary>
	[TypeGuid("{AC56F99C-6E95-4EC3-8A83-73B0846CF4BA}")]
    [SystemInterface(nameof(CompilationMessageManager))]
    public class CompilationMessageManager : ISystemInstanceRequiresInitialization
    {
		/// <summary>
		/// The cast to ILanguageModelManager15 exposes AfterGenerateCode.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			((ILanguageModelManager15)AP.LanguageModelMgr).AfterGenerateCode += OnAfterGenerateCode;
		}

		public void OnAfterGenerateCode(object sender, CompileEventArgs e)
		{
			// Hier kommt der HandlingCode für die Compilation-Informationen
			IMetaObjectStub applicationObject = Stubber.ToStub(AP.PrimaryProject.Handle, e.ApplicationGuid);
            IDeviceIdentification plcDevIdent = Finder.GetPlcDeviceIdentificationFrom(applicationObject);
            // At least one constraint must accept the device, and Any stops at the first match;
            // with no constraints the handler returns without a message.
            var shouldEnableMemoryConsumptionFeature = AP.MemoryConsumptionConstraints.Any(constraints => constraints.ShouldEnableMemoryConsumptionFeature(plcDevIdent));
            if (!shouldEnableMemoryConsumptionFeature)
                return;
            var targetDevice = AP.NextoSystem.GetTargetDeviceFrom(applicationObject);            
            // The message is tied to the target device's project handle and guid, not the
            // application's.
            CompilationMessageStore.AddMessage(new CompilationMessage(targetDevice.ProjectHandle, targetDevice.ObjectGuid, Strings.CompileMessage, Severity.Information));
        }
    }

    public class CompilationMessage : IMessage
    {
        public CompilationMessage(int projectHandle, Guid objectGuid, string text, Severity severity)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Text = text;
            Severity = severity;

            // The message points at no place in source, so position, offset and length are all
            // zero.
            Position = 0;
            PositionOffset = 0;
            Length = 0;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public long Position { get; private set; }

        public short PositionOffset { get; private set; }

        public short Length { get; private set; }

        public string Text { get; private set; }

        public Severity Severity { get; private set; }
    }
}
