/*
 * Satisfies the MEF imports of a given object using the exported parts among this assembly's
 * loadable types. Composition errors are logged at debug level and swallowed, which leaves those
 * imports unset.
 */
using log4net;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;

namespace PelreLin.FwPkg.Update
{
    class MEFContainer
    {
        static System.Type[] LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return System.Array.FindAll(e.Types, t => t != null); }
        }

        private readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public void InitializeMEF(object sender)
        {
            AggregateCatalog aggregateCatalog = new AggregateCatalog();

            // Mended for this build: the parts of the assembly's types that load (a type on a library that cannot be loaded, as WPF
            // under Mono, would make an assembly catalog throw for all of them).
            aggregateCatalog.Catalogs.Add(new TypeCatalog(LoadableTypes(typeof(MEFContainer).Assembly)));

            var _container = new CompositionContainer(aggregateCatalog);

            try
            {
                // Each call builds a new container, so parts created here are not shared with
                // other calls.
                _container.ComposeParts(sender);
            }
            catch (CompositionException ex)
            {
                log.Debug(ex.Message);
            }
        }
    }
}
