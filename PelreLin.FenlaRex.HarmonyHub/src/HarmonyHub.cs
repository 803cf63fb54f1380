// Missing vendor code of part 019 (PelreLin.FenlaRex.HarmonyHub), written for this build and compiled into 019:
// the patch hub that the family's runtime patches are exported to. The vendor's own hub was not shipped.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyHub
{
    /// <summary>
    /// Collects the patchers (MEF exports of <see cref="IDIAPatcher"/>) of the loaded plug-ins once all
    /// system instances are available, keeps those whose <see cref="DiaPatcherAttribute"/> id is enabled,
    /// and hands them the host's events.
    /// </summary>
    [TypeGuid("{6B1F3E0A-58C4-4E7B-9D2A-0F4C7A5E9B11}")]
    [SystemInterface("PelreLin.FenlaRex.HarmonyHub.Itf.IHarmonyHub")]
    public class HarmonyHub : IHarmonyHub, ISystemInstanceRequiresInitialization
    {
        CompositionContainer _container;
        IList<IDIAPatcher> _patchers;

        /// <summary>A container over the exported classes (patchers, and what the extensions export to each other, e.g. the device scanner that part 049 imports) of the loaded assemblies.</summary>
        public CompositionContainer Container
        {
            get { return _container ?? (_container = new CompositionContainer(new TypeCatalog(FindPatcherTypes()))); }
        }

        public void OnAllSystemInstancesAvailable()
        {
            var helper = new LorleriaHarmonyPatchHelper();
            _patchers = Container.GetExportedValues<IDIAPatcher>()
                .Where(patcher => helper.IsEnabled<DiaPatcherAttribute>(patcher.GetType()))
                .ToList();
            Raise(EventId.AllSystemInstancesAvailable, null);
            // The hub is initialized among the system instances; the others are ready once the component manager says all are created.
            ComponentManager.Singleton.AllSystemInstancesCreated += (sender, e) => Raise(EventId.AllSystemInstancesCreatedAndReady, null);

            IEngine engine = SystemInstances.EngineOrNull;
            if (engine != null)
            {
                engine.UIReady += () =>
                {
                    Raise(EventId.UIReady, engine);
                    // The main window's loading is complete once it is shown (the stand-in host has no separate event).
                    Raise(EventId.OnLoadComplete, engine);
                };
                // The host raises no event before the switch: both calls happen when it switches.
                engine.Projects.PrimaryProjectSwitched += (oldProject, newProject) =>
                    ForEach<IPrimaryProjectSwitchedEventHandler>(handler =>
                    {
                        handler.BeforePrimaryProjectSwitched(oldProject, newProject);
                        handler.PrimaryProjectSwitched(oldProject, newProject);
                    });
                if (engine.Projects is IProjects5 projects5)
                    projects5.AfterPrimaryProjectSwitched += (oldProject, newProject) =>
                        ForEach<IPrimaryProjectSwitchedEventHandler>(handler => handler.AfterPrimaryProjectSwitched(oldProject, newProject));
            }
            IObjectManager objectManager = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager>();
            if (objectManager != null)
                objectManager.ObjectRemoved += (sender, e) => ForEach<IObjectEventHandler>(handler => handler.OnRemovedObject(sender, e));
        }

        /// <summary>Hands the event to every enabled patcher; a patcher that fails is reported and the others go on.</summary>
        public void Raise(EventId eventId, object targetObj)
        {
            ForEach<IDIAPatcher>(patcher => patcher.DoPatching(eventId, targetObj));
        }

        void ForEach<T>(Action<T> action) where T : class
        {
            if (_patchers == null)
                return;
            foreach (T handler in _patchers.OfType<T>())
            {
                try
                {
                    action(handler);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Patcher {0} failed: {1}", handler.GetType().FullName, ex.Message);
                }
            }
        }

        /// <summary>The exported classes (patchers and other exports) in the assemblies that use the patch interfaces.</summary>
        static IEnumerable<Type> FindPatcherTypes()
        {
            string itfName = typeof(IDIAPatcher).Assembly.GetName().Name;
            var types = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(name => name.Name == itfName))
                    continue;
                Type[] assemblyTypes;
                try
                {
                    assemblyTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    assemblyTypes = ex.Types.Where(type => type != null).ToArray();
                }
                types.AddRange(assemblyTypes.Where(type => !type.IsAbstract &&
                    type.GetCustomAttributes(typeof(ExportAttribute), false).Length > 0));
            }
            return types;
        }
    }
}
