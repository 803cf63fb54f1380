using System;
using System.Windows.Forms;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace ELREVIA.OpcUaClientEditor
{
    /// <summary>
    /// Static access to the host services the client editor uses. Nothing is resolved until the
    /// first member is used, which builds the shared bag once.
    /// </summary>
    internal static class APEnvironment
    {
        public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IOpcUaInformationModelRepository OpcUaInformationModelRepository { get { return s_bag.Value.OpcUaInformationModelRepositoryProvider.Value; } }

        /// <summary>The host's input assistant: categories, argument formatters, project, object and owner give the text chosen, or null.</summary>
        public static Func<IInputAssistantCategory[], IInputAssistantArgumentsFormatter, IInputAssistantArgumentsFormatter, IInputAssistantArgumentsFormatter,
            IInputAssistantArgumentsFormatter, IInputAssistantArgumentsFormatter, int, Guid, IWin32Window, string> CreateInputAssistantService()
        {
            // the input assistant service (part 179) as the component model creates it by its type guid
            return (categories, programFormatter, functionBlockFormatter, functionFormatter, actionFormatter, methodFormatter, nProjectHandle, objectGuid, owner) =>
                PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IInputAssistantService>(GUID_INPUTASSISTANTSERVICE)
                    .Invoke(categories, programFormatter, functionBlockFormatter, functionFormatter, actionFormatter, methodFormatter, nProjectHandle, objectGuid, owner);
        }

        static readonly Guid GUID_INPUTASSISTANTSERVICE = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");

        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOpcUaInformationModelRepository> OpcUaInformationModelRepositoryProvider { get; private set; }
    }
}
