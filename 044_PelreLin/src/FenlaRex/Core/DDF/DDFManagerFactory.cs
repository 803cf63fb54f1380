/*
 * Hands out one shared DDF manager: the instance method and the static accessor both return the
 * same object, created on the first request and then kept in a static field for the life of the
 * process.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.DDF
{
    [TypeGuid("{378C2126-29FA-4654-8CEB-3D6DBA4F98C6}")]
    class DDFManagerFactory : PelreLin.FenlaRex.Core.Interface.IDDFManangerFactory
    {
        private static PelreLin.FenlaRex.Core.Interface.IDDFManager _instance = null;

        public PelreLin.FenlaRex.Core.Interface.IDDFManager CreateDDFManager()
        {
            // Every factory instance returns the shared manager rather than a new one.
            return GetInstance();
        }

        public static PelreLin.FenlaRex.Core.Interface.IDDFManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new PelreLin.FenlaRex.Core.DDF.DDFManager();
            }
            return _instance;
        }
    }
}
