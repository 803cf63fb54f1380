// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type GenerationRun: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// A generation run of the composer over a project: precompiles the project (the stand-in's precompiled model), reads
    /// the modules of its module instances (errors in a declaration
    /// stop the run), orders the generators of the loaded extensions (<see cref="IGeneratorFactory2.DependsOn"/> and
    /// <see cref="IGeneratorFactory2.Before"/>; a generator named there that is not loaded is left out of the order), runs
    /// every generator's Check, then (only when all passed) cleans up what the last run generated and runs Do in order,
    /// keeping each generator's stored data and cleanup for the next run. Settings and stored data are kept per project
    /// in memory (<see cref="GetSettings"/>, <see cref="SetSettings"/>).
    /// </summary>
    public class GenerationRun
    {
        static readonly Dictionary<int, ProjectData> s_projects = new Dictionary<int, ProjectData>();

        sealed class ProjectData
        {
            public readonly Dictionary<Guid, IGeneratorSettings> Settings = new Dictionary<Guid, IGeneratorSettings>();
            public readonly Dictionary<Guid, IGenericObject> StoredData = new Dictionary<Guid, IGenericObject>();
            public readonly Dictionary<Guid, ICleanupAction> Cleanups = new Dictionary<Guid, ICleanupAction>();
        }

        readonly ProjectData _data;

        public GenerationRun(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
            lock (s_projects)
            {
                if (!s_projects.TryGetValue(nProjectHandle, out _data))
                    s_projects.Add(nProjectHandle, _data = new ProjectData());
            }
            Logger = new ComposerLogger(nProjectHandle);
        }

        public int ProjectHandle { get; }

        public ComposerLogger Logger { get; }

        /// <summary>The settings of the generator in the project (its factory's defaults until set).</summary>
        public IGeneratorSettings GetSettings(Guid generatorGuid)
        {
            IGeneratorSettings settings;
            if (!_data.Settings.TryGetValue(generatorGuid, out settings))
            {
                IGeneratorFactory factory = ComposerExtensions.GeneratorFactories.FirstOrDefault(f => f.Guid == generatorGuid);
                settings = factory == null ? null : factory.CreateDefaultSettings();
                _data.Settings[generatorGuid] = settings;
            }
            return settings;
        }

        public void SetSettings(Guid generatorGuid, IGeneratorSettings settings)
        {
            _data.Settings[generatorGuid] = settings;
        }

        /// <summary>What the generator stored in the last run; null before.</summary>
        public IGenericObject GetStoredData(Guid generatorGuid)
        {
            IGenericObject data;
            return _data.StoredData.TryGetValue(generatorGuid, out data) ? data : null;
        }

        /// <summary>The toplevel module instances of the project.</summary>
        public IList<IModuleInstance> ToplevelInstances()
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            return objectMgr.GetAllObjects(ProjectHandle)
                .Select(g => objectMgr.GetObjectToRead(ProjectHandle, g).Object)
                .OfType<IModuleInstance>()
                .Where(mi => mi.ToplevelInfo != null)
                .ToList();
        }

        /// <summary>The generator factories in the order they run.</summary>
        public static IList<IGeneratorFactory> OrderedFactories()
        {
            List<IGeneratorFactory> factories = ComposerExtensions.GeneratorFactories.ToList();
            var before = new Dictionary<Guid, HashSet<Guid>>();
            foreach (IGeneratorFactory factory in factories)
                before[factory.Guid] = new HashSet<Guid>();
            foreach (IGeneratorFactory2 factory in factories.OfType<IGeneratorFactory2>())
            {
                foreach (Guid dependency in factory.DependsOn ?? new Guid[0])
                    if (before.ContainsKey(dependency))
                        before[factory.Guid].Add(dependency);
                foreach (Guid later in factory.Before ?? new Guid[0])
                    if (before.ContainsKey(later))
                        before[later].Add(factory.Guid);
            }
            var ordered = new List<IGeneratorFactory>();
            var done = new HashSet<Guid>();
            while (ordered.Count < factories.Count)
            {
                IGeneratorFactory next = factories.FirstOrDefault(f => !done.Contains(f.Guid) && before[f.Guid].All(done.Contains))
                    ?? factories.First(f => !done.Contains(f.Guid));
                ordered.Add(next);
                done.Add(next.Guid);
            }
            return ordered;
        }

        /// <summary>Runs the generation; false when a module declaration has errors or a generator's check or run failed.</summary>
        public bool Run()
        {
            // the generators read the declarations of the project as they are now
            (Core.Components.ComponentManager.Singleton.GetSystemInstance<Core.LanguageModel.ILanguageModelManager>() as StandIn.LanguageModelManager)?.Precompile(ProjectHandle, Guid.Empty);
            ModuleRepository.Clear();
            IList<IModuleInstance> toplevel = ToplevelInstances();
            if (!CheckModules(toplevel))
                return false;
            IList<IGeneratorFactory> factories = OrderedFactories();
            var generators = factories.Select(f => Tuple.Create(f, f.Create())).ToList();
            bool bOk = true;
            foreach (var generator in generators)
            {
                var args = new GeneratorArgs(ProjectHandle, Logger, GetSettings(generator.Item1.Guid));
                if (!generator.Item2.Check(args, toplevel, GetStoredData(generator.Item1.Guid)))
                    bOk = false;
            }
            if (!bOk)
            {
                Logger.Log(ELogSeverity.Error, new LoggerPosObject(ProjectHandle, Guid.Empty), "The check of the generators failed: nothing was generated.");
                return false;
            }
            foreach (IGeneratorFactory factory in factories.Reverse())
            {
                ICleanupAction cleanup;
                if (_data.Cleanups.TryGetValue(factory.Guid, out cleanup) && cleanup != null)
                    cleanup.Clean();
                _data.Cleanups.Remove(factory.Guid);
            }
            foreach (var generator in generators)
            {
                var args = new GeneratorArgs(ProjectHandle, Logger, GetSettings(generator.Item1.Guid));
                IGenericObject storedData = GetStoredData(generator.Item1.Guid);
                ICleanupAction cleanup;
                bool bDone = generator.Item2.Do(args, toplevel, ref storedData, out cleanup);
                _data.StoredData[generator.Item1.Guid] = storedData;
                _data.Cleanups[generator.Item1.Guid] = cleanup;
                if (!bDone)
                {
                    Logger.Log(ELogSeverity.Error, new LoggerPosObject(ProjectHandle, Guid.Empty), string.Format("The generator '{0}' failed.", generator.Item1.DisplayName));
                    return false;
                }
            }
            return true;
        }

        /// <summary>Runs the cleanups of the last run (removes what it generated).</summary>
        public void Clean()
        {
            foreach (IGeneratorFactory factory in OrderedFactories().Reverse())
            {
                ICleanupAction cleanup;
                if (_data.Cleanups.TryGetValue(factory.Guid, out cleanup) && cleanup != null)
                    cleanup.Clean();
                _data.Cleanups.Remove(factory.Guid);
            }
        }

        bool CheckModules(IEnumerable<IModuleInstance> toplevel)
        {
            bool bOk = true;
            var checkedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var todo = new Queue<IModuleInstance>(toplevel);
            while (todo.Count > 0)
            {
                IModuleInstance mi = todo.Dequeue();
                foreach (ISlotInstance slot in mi.Slots)
                    foreach (IModuleConnection connection in slot.Modules)
                        if (connection.Ownership == ESlotOwnership.Parent)
                            todo.Enqueue(connection.Target);
                if (!checkedPaths.Add(mi.ModulePath ?? string.Empty))
                    continue;
                Module module = ModuleRepository.Find(ProjectHandle, mi.ModulePath);
                if (module == null)
                {
                    Logger.Log(ELogSeverity.Error, new LoggerPosObject(ProjectHandle, mi.InstanceGuid), string.Format("The module '{0}' of the instance '{1}' is not declared.", mi.ModulePath, mi.InstanceName));
                    bOk = false;
                    continue;
                }
                foreach (IMsg message in module.Messages)
                    Logger.Log(message.Severity, new LoggerPosObject(module.ProjectHandle, module.ObjectGuid), string.Format("{0}: {1}", module.ModuleName ?? mi.ModulePath, message.Message));
                bOk &= module.IsValid;
            }
            return bOk;
        }
    }
}
