using System;

namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>
    /// Internal class, that stores address and area from last loaded global data variable block.
    /// This information is used for a correct calculation of used variable when global data variables are loaded.
    /// </summary>
    internal class GlobalDataInfo
    {
        /// <summary>
        /// Invalidate current loaded address and area
        /// </summary>
        public void Invalidate()
        {
            // Call this whenever the loaded block can no longer be relied on, forcing the next
            // access to reload it.
            m_nCurrentLoadedAddress = -1;
            m_nCurrentLoadedArea = -1;
        }

        /// <summary>
        /// Set current loaded address and area.
        /// </summary>
        /// <param name="nAddress">Address of global data block</param>
        /// <param name="nArea">Address area of global data block</param>
        public void SetCurrent(Int32 nAddress, Int32 nArea)
        {
            m_nCurrentLoadedAddress = nAddress;
            m_nCurrentLoadedArea = nArea;
        }

        /// <summary>
        /// Checks whether current global variable address area is valid
        /// </summary>
        /// <param name="nArea">address area to check</param>
        public bool IsAreaValid(Int32 nArea)
        {
            // Either field at -1 means no block is known to be loaded, so any area must be
            // reloaded.
            if (m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
                return false;
            // Only the area is compared; the address is not checked here.
            if (nArea == m_nCurrentLoadedArea)
                return true;
            return false;
        }

        #region accessors

        public Int32 CurrentLoadedAddress { get { return m_nCurrentLoadedAddress; } }

        #endregion

        /// <summary>
        /// -1 marks nothing loaded; both fields start and reset together, so a real address or area
        /// of -1 would read as unloaded.
        /// </summary>
        private Int32 m_nCurrentLoadedAddress = -1;
        private Int32 m_nCurrentLoadedArea = -1;
    }
}
