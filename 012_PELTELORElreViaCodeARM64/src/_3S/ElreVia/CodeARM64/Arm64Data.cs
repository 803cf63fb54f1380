using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.CodeARM64
{
	/// <summary>
	/// options for target platform ARM64
	/// </summary>
	public class Options : IRiscOptions
	{
		/// <summary>
		/// Defaults to false, so little-endian order is used unless this is set.
		/// </summary>
		private bool m_bMotorolaByteOrder;
		/// <summary>
		/// get or set the use of Motorola byte order
		/// </summary>
		public bool MotorolaByteOrder
		{
			get
			{
				return m_bMotorolaByteOrder;
			}
			set
			{
				m_bMotorolaByteOrder = value;
			}
		}
	}

    /// <summary>
    /// information about the data in the global data section
    /// </summary>
    internal class GlobalDataInfo
    {
        private int m_nCurrentLoadedAddress = -1;   // if address != -1... the global base address is already loaded in X18
        private int m_nCurrentLoadedArea = -1;      // area to which the address belongs

        /// <summary>
        /// invalidates the currently loaded address
        /// </summary>
        public void Invalidate()
        {
            // Call this whenever X18 may no longer hold the global base address, so IsAreaValid
            // cannot report a stale area and skip a needed reload.
            m_nCurrentLoadedAddress = -1;
            m_nCurrentLoadedArea = -1;
        }

        /// <summary>
        /// store the loaded address and the memory area
        /// </summary>
        public void SetCurrent(int nAddress, int nArea)
        {
            // No range check is made. The values are stored as given, and a -1 in either one acts
            // like Invalidate.
            m_nCurrentLoadedAddress = nAddress;
            m_nCurrentLoadedArea = nArea;
        }

        /// <summary>
        /// returns true if the area to which the address in the x18 belongs is equal to nArea
        /// </summary>
        public bool IsAreaValid(int nArea)
        {
            // Both fields must be set for a hit, so -1 in either one reports no valid area.
            // SetCurrent(-1, 3) therefore still gives false for area 3. A caller passing -1 as a
            // real address or area will always force a reload.
            if (m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
                return false;

            if (nArea == m_nCurrentLoadedArea)
                return true;
            return false;
        }

        /// <summary>
        /// return the current loaded address
        /// </summary>
        public int CurrentLoadedAddress
        {
            get
            {
                return m_nCurrentLoadedAddress;
            }
        }

        /// <summary>
        /// return the area of the current loaded address
        /// </summary>
        public int CurrentLoadedArea
        {
            get
            {
                return m_nCurrentLoadedArea;
            }
        }
    }

}
