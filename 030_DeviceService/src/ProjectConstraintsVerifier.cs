/*
 * Hooks device constraint checks into compilation. Once all system instances are available, it
 * subscribes to the language model manager's BeforeCompile event. On each compile it takes the
 * primary project's PLC device, runs the parent-child verifier and then the object relationship
 * verifier, and adds their messages to the compilation message store. The static methods build a
 * verifier for the PLC found from the given stub and return its lazy sequence.
 */
namespace DeviceService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase;
    using CodeBase.Extensions;
    using CodeBase.Messages;
    using CodeObject;

    [TypeGuid("{ebbf5420-c4b8-4a8f-8076-6c4340732135}")]
    [SystemInterface("DeviceService.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            AP.LanguageModelMgr.BeforeCompile += this.OnBeforeCompile;
        }

        #region Static Methods

        public static IEnumerable<IMessage> VerifyObjectRelationship(IMetaObjectStub deviceStub)
        {
            var v = new ObjectRelationshipVerifier(Finder.GetPlcDeviceIdentificationFrom(deviceStub));

            return v.Verify(deviceStub);
        }

        public static IEnumerable<IMessage> VerifyChildrenRelationship(IMetaObjectStub deviceStub)
        {
            var v = new ParentChildRelationshipVerifier(Finder.GetPlcDeviceIdentificationFrom(deviceStub));
            return v.Verify(deviceStub);
        }

        #endregion

        #region Event Handlers

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            var primaryProject = AP.Projects.PrimaryProject;
            if (primaryProject == null)
            {
                return;
            }

            // Without an active application, the compile skips the checks and adds no messages.
            if (primaryProject.ActiveApplication == Guid.Empty)
            {
                return;
            }

            var plcDeviceStub = DeviceHelper.GetPlcDeviceStub(primaryProject.Handle);
            // Child relationship messages come before object relationship messages, and neither
            // verifier runs until the combined sequence is enumerated.
            var newMessages = VerifyChildrenRelationship(plcDeviceStub)
                .Concat(VerifyObjectRelationship(plcDeviceStub));

            CompilationMessageStore.AddMessages(newMessages);
        }

        #endregion
    }
}
