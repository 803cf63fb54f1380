using log4net;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Reflection;

namespace PelreLin.FwPkg.Update
{
    class MEFContainer
    {
        private readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public void InitializeMEF(object sender)
        {
            AggregateCatalog aggregateCatalog = new AggregateCatalog();

            aggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MEFContainer).Assembly));

            var _container = new CompositionContainer(aggregateCatalog);

            try
            {
                _container.ComposeParts(sender);
            }
            catch (CompositionException ex)
            {
                log.Debug(ex.Message);
            }
        }
    }
}
