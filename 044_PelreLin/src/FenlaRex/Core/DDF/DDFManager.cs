using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DDF
{
    /// <summary>
    /// Provides management functions to obtain information of DDF object.
    /// </summary>
    internal class DDFManager : IDDFManager
    {
        /// <summary>
        /// Gets read instance.
        /// </summary>
        protected IDDFReader Reader
        {
            // Every access builds a new reader, so nothing is cached between reads.
            get { return DDFReaderFactory.CreateDDFReader(); }
        }

        /// <summary>
        /// Creates <see cref="IDiaDeviceDescription"/> instance.
        /// </summary>
        public IDiaDeviceDescription CreateDDFByDeltaProductCode(IDiaDeviceIdentification id)
        {
            // Returns null when no product description file matches the identification.
            return Reader.ReadDDFfile(id);
        }
    }
}
