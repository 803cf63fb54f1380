/*
 * Wraps a header assembly for display. A non-empty key creates a proxy CIPAssembly that carries
 * the header assembly's name.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class ProxiedAssemblyViewModel
    {
        private readonly CIPAssembly _headerAssembly;

        public CIPAssembly ProxyAssembly { get; }

        public ProxiedAssemblyViewModel(string key, CIPAssembly headerAssembly)
        {
            _headerAssembly = headerAssembly;

            if (!string.IsNullOrEmpty(key))
            {
                ProxyAssembly = new CIPAssembly(key) { Name = headerAssembly.Name };
            }
        }

        public override string ToString()
        {
            // A missing proxy (null or empty key) shows as Strings.None. Otherwise the text comes
            // from the header assembly, not from the proxy.
            if (ProxyAssembly == null)
            {
                return Strings.None;
            }
            else
            {
                return _headerAssembly.ToString();
            }
        }
    }
}
