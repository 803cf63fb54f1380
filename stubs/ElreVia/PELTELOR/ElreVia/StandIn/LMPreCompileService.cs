// Stand-in of the host (IDE core) type LMPreCompileService: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The pre-compiled signatures of the stand-in host: it has no compiler, so they never change.</summary>
    internal class LMPreCompileService : ILMPreCompileService
    {
        public event SignatureChangedEventHandler SignatureChanged { add { } remove { } }

        public event SignatureChangedEventHandler SignatureDeleted { add { } remove { } }

        public event SignatureChangedEventHandler SignatureInserted { add { } remove { } }

        public event CompiledPOUChangedEventHandler CompiledPOUChanged { add { } remove { } }

        /// <summary>
        /// The pre-compile set of the application (in an open project; else null): the memory settings of the controller it
        /// runs on (see <see cref="MemorySettings"/>).
        /// </summary>
        public ILMPreCompileSet GetPreCompileSet(System.Guid applicationGuid)
        {
            var objectManager = Core.SystemInstances.ObjectMgr;
            foreach (Core.IProject project in Core.SystemInstances.Engine.Projects.Projects)
            {
                if (applicationGuid == System.Guid.Empty || !objectManager.ExistsObject(project.Handle, applicationGuid))
                    continue;
                Core.Objects.IMetaObjectStub plc = Core.Components.ComponentManager.Singleton.GetSystemInstance<DeviceObject.IDeviceManager>().GetPlcDevice(project.Handle, applicationGuid);
                var device = plc == null ? null : objectManager.GetObjectToRead(project.Handle, plc.ObjectGuid).Object as DeviceObject.IDeviceObject5;
                Core.TargetSettings.ITargetSettings targetSettings = device?.DeviceIdentificationNoSimulation == null ? null
                    : Core.Components.ComponentManager.Singleton.GetSystemInstance<Core.TargetSettings.ITargetSettingsManager>().Settings.GetTargetSettingsById(device.DeviceIdentificationNoSimulation);
                return new PreCompileSet(new MemorySettings(targetSettings));
            }
            return null;
        }

        /// <summary>The stand-in's pre-compiled project (the only language model it has) when it holds the signature; else null.</summary>
        public IPreCompileContext GetPrecompileSetOfSignature(ISignature signature)
        {
            PreCompileContext context = (Core.SystemInstances.LanguageModelMgr as LanguageModelManager)?.PrecompiledContext;
            if (context == null || signature == null)
                return null;
            return context.GetSignature(signature.ObjectGuid) != null ? context : null;
        }
    }
}
