/*
 * Finds each type in this assembly that implements IMEFModel, creates it, and keeps the object its
 * GetInstance returns as a sender. Each sender then gets its own MEF container over the add-on
 * DLLs in the add-ons folder, and its imports are composed from it. Initialization starts when the
 * host reports all system instances available. After composition, each sender's Init runs, and
 * failures are logged instead of rethrown. The containers stay in a field so that Dispose can
 * release them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using PELTELOR.ElreVia.Core.Components;
using static PelreLin.FenlaRex.AddonManagement.APEnvironment;
using PelreLin.FenlaRex.AddonManagement.Resources;

namespace PelreLin.FenlaRex.AddonManagement
{
    [SystemInterface("PelreLin.FenlaRex.AddonManagement")]
    [TypeGuid("{D57CEABE-C629-4DF2-9E78-0FD3F2B0E0C1}")]
    public class AddonsManagementHub : ISystemInstanceRequiresInitialization, IDisposable
    {
        /// <summary>
        /// Holds one container per sender, in the same order as the senders. It stays null until
        /// InitializeMEF runs, which uses that null as its run-once check.
        /// </summary>
        private List<CompositionContainer> _containers;
        #region ISystemInstanceRequiresInitialization
        public void OnAllSystemInstancesAvailable()
        {
            Init();
        }
        #endregion

        private void Init()
        { 
            var type = typeof(IMEFModel);
            List<IMEFModel> senders = new List<IMEFModel>();
            var types = typeof(AddonsManagementHub).Assembly.GetTypes();
            foreach (var t in types)
            {
                var interfaces = t.GetInterfaces();
                foreach(var i in interfaces)
                {
                    if(i.FullName == type.FullName)
                    {
                        // Needs a public parameterless constructor. A failure here is not caught,
                        // so it ends Init before any composition.
                        var s = Activator.CreateInstance(t) as IMEFModel;
                        senders.Add(s.GetInstance());
                    }
                }
            }
            // Composition runs before any Init call, so imports are already filled when a sender
            // initializes.
            InitializeMEF(senders);
            foreach (var s in senders)
            {
                try
                {
                    s.Init();
                }
                catch (Exception ex)
                {
                    // Only the message is logged, and the loop goes on, so one failing sender
                    // doesn't stop the rest.
                    LogWrapper.Error(nameof(AddonsManagementHub), ex.Message, null);
                }
            }
        }

        private void InitializeMEF(List<IMEFModel> senders)
        {
            if (senders == null)
            {
                throw new ArgumentNullException(nameof(senders));
            }

            if (_containers != null)
            {
                // A second call keeps the first containers and composes nothing for the new
                // senders.
                return; //Already Initialized
            }

            //Create an MEF catalog and container for each sender:
            _containers = new List<CompositionContainer>();
            string path = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, Resource.COMMON_PATH, Resource.ADDONS_PATH);
            for (int i = 0; i < senders.Count; i++)
            {
                // Each sender gets a fresh catalog and container, so parts are created per
                // container rather than shared between senders.
                AggregateCatalog catalog = new AggregateCatalog();
                // Without the folder the catalog stays empty, but composition still runs.
                // (This build: the catalog holds the types of each add-on assembly that can be loaded, so that an
                // add-on whose WPF dialogs can't be loaded under Mono is imported; a DirectoryCatalog stops at them.)
                if (System.IO.Directory.Exists(path))
                    foreach (string file in System.IO.Directory.GetFiles(path, "*.dll"))
                        catalog.Catalogs.Add(new TypeCatalog(LoadableTypes(file)));

                _containers.Add(new CompositionContainer(catalog));

                // Index i matches because exactly one container is added per loop pass.
                AttributedModelServices.ComposeParts(_containers[i], senders[i]);
            }


        }


        /// <summary>Written for this build: the types of the assembly file that can be loaded (none when it is no assembly).</summary>
        static IEnumerable<Type> LoadableTypes(string file)
        {
            try
            {
                return System.Reflection.Assembly.Load(System.Reflection.AssemblyName.GetAssemblyName(file)).GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                // Entries for types that failed to load are null, so they are dropped and the rest
                // are kept.
                return ex.Types.Where(type => type != null);
            }
            catch (BadImageFormatException)
            {
                // GetAssemblyName throws this for a file that is not a managed assembly, such as a
                // native DLL.
                return new Type[0];
            }
        }

        #region Dispose
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            // The flag turns repeated calls into no-ops. With disposing false, only the flag is
            // set.
            if (!disposedValue)
            {
                if (disposing && _containers != null)
                {
                    foreach (CompositionContainer container in _containers)
                    {
                        container?.Dispose();
                    }
                    _containers.Clear();
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    
}
