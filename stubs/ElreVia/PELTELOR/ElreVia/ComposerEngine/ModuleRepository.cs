// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleRepository: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// The modules declared in the open projects (<see cref="IModuleDeclObject"/>s), found by their declared names (the
    /// stand-in has no library namespaces: a path is found by its last component), those of the project first. A module
    /// is read and analysed once per text of its declaration.
    /// </summary>
    public class ModuleRepository : IModuleRepository
    {
        static readonly Dictionary<Tuple<int, Guid>, Tuple<string, Module>> s_cache = new Dictionary<Tuple<int, Guid>, Tuple<string, Module>>();

        readonly int _nProjectHandle;

        /// <summary>The repository as seen from the project (its modules first, then those of the other open projects).</summary>
        public ModuleRepository(int nProjectHandle)
        {
            _nProjectHandle = nProjectHandle;
        }

        public IModule Find(string stModulePath)
        {
            return Find(_nProjectHandle, stModulePath);
        }

        /// <summary>The module of the path as seen from the project; null when none is declared.</summary>
        public static Module Find(int nProjectHandle, string stModulePath)
        {
            if (string.IsNullOrEmpty(stModulePath))
                return null;
            string stName = stModulePath.Substring(stModulePath.LastIndexOf('.') + 1);
            return Modules(nProjectHandle).FirstOrDefault(m => string.Equals(m.ModuleName, stName, StringComparison.OrdinalIgnoreCase));
        }


        /// <summary>The modules declared (read, with or without errors in their sections) as seen from the project.</summary>
        public IList<IModule> AllModules
        {
            get { return Modules(_nProjectHandle).Where(m => m.Decl != null).Cast<IModule>().ToList(); }
        }

        /// <summary>The modules that can be toplevel instances (they have a std.Toplevel section).</summary>
        public IList<IModule> ToplevelModules
        {
            get { return AllModules.Where(m => m.ToplevelInfo != null).ToList(); }
        }
        /// <summary>Forgets the modules read (a generation run reads them anew: the declarations they use may have changed).</summary>
        public static void Clear()
        {
            lock (s_cache)
                s_cache.Clear();
        }

        /// <summary>The modules of the project, then those of the other open projects.</summary>
        public static IEnumerable<Module> Modules(int nProjectHandle)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            IEnumerable<int> projects = new[] { nProjectHandle }
                .Concat(SystemInstances.Engine.Projects.Projects.Select(p => p.Handle).Where(h => h != nProjectHandle))
                .Where(objectMgr.ExistsProject);
            foreach (int nProj in projects)
            {
                foreach (Guid guid in objectMgr.GetAllObjects(nProj))
                {
                    IMetaObjectStub stub = objectMgr.GetMetaObjectStub(nProj, guid);
                    if (typeof(IModuleDeclObject).IsAssignableFrom(stub.ObjectType))
                        yield return Get(nProj, (IModuleDeclObject)objectMgr.GetObjectToRead(nProj, guid).Object);
                }
            }
        }

        static Module Get(int nProj, IModuleDeclObject declObject)
        {
            Guid guid = declObject.MetaObject.ObjectGuid;
            string stText = declObject.DeclText.Text;
            var key = Tuple.Create(nProj, guid);
            lock (s_cache)
            {
                Tuple<string, Module> cached;
                if (s_cache.TryGetValue(key, out cached) && cached.Item1 == stText)
                    return cached.Item2;
            }
            var messages = new List<IMsg>();
            MDecl decl = MDeclReader.Read(stText, nProj, guid, messages);
            if (decl != null)
                MDeclAnalyser.Analyse(decl, nProj, guid, messages);
            var module = new Module(nProj, guid, decl, messages);
            lock (s_cache)
                s_cache[key] = Tuple.Create(stText, module);
            return module;
        }
    }
}
