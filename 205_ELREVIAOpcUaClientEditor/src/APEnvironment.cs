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
            return (categories, programFormatter, functionBlockFormatter, functionFormatter, actionFormatter, methodFormatter, nProjectHandle, objectGuid, owner) =>
                new InputAssistantService().Invoke(categories, programFormatter, functionBlockFormatter, functionFormatter, actionFormatter, methodFormatter,
                    nProjectHandle, Guid.Empty, new[] { objectGuid }, owner, out Guid selectedObjectGuid);
        }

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
