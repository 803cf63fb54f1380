/*
 * Finds the pre-compilation handlers that apply to a given node. The first factory built loads one
 * instance of each plug-in type registered under the IBeforeCompiler interface name into a static
 * map that all factories share. Each lookup then tests every cached handler against the node.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Services {
    [TypeGuid("{F61DAC10-F871-455F-97C4-4C2E5788D4B5}")]
    public class BeforeCompilerFactory {
        public BeforeCompilerFactory() {
            this.Initialize();
        }
        public IList<IBeforeCompiler> GetCompiler(IPSNode node) {
            List<IBeforeCompiler> instances = new List<IBeforeCompiler>();
            foreach (var it in _compilerMap) {
                // Only a positive GetMatch result selects a handler, and the score does not affect
                // the order of the list; if nothing matches, an empty list is returned.
                if (it.Value.GetMatch(node) > 0) {
                    instances.Add(it.Value);
                }
            }
            return instances;
        }
        private void Initialize() {
            if (_initialized) {
                return;
            }
            _initialized = true;
            //   Create and initialize an IBeforeCompiler instance 
            //   from all installed plugs
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IBeforeCompiler).FullName, null)) {
                try {
                    IBeforeCompiler instance =
                      ComponentManager.Singleton.CreateInstance<IBeforeCompiler>(guid);
                    if (instance != null) {

                        // A repeated guid makes Add throw, the catch absorbs it, and the first
                        // instance stays in the map.
                        _compilerMap.Add(guid, instance);
                    }
                } catch (Exception) {
                }
            }
        }
        private static bool _initialized = false;
        private static Dictionary<Guid, IBeforeCompiler> _compilerMap = new Dictionary<Guid, IBeforeCompiler>();
    }
}
