/*
 * Holds compiler options behind IRiscOptions: a readable and writable byte-order flag, and a
 * write-only reserved-register list that IsReservedRegister searches.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>
    /// This class provides options for the compiler.
    /// </summary>
    public class Options : IRiscOptions
    {
        #region IRiscOptions Members

        private bool m_bMotorolaByteOrder;
        private uint[] m_arReservedRegisters;
        public bool MotorolaByteOrder
        {
            get { return m_bMotorolaByteOrder; }
            set { m_bMotorolaByteOrder = value; }
        }

        public uint[] ReservedRegisters
        {
            set { m_arReservedRegisters = value; }
        }

        public bool IsReservedRegister(uint uiRegister)
        {
            // If ReservedRegisters was never set, no register counts as reserved.
            if (m_arReservedRegisters == null)
                return false;

            // Linear scan that stops at the first match, so duplicate entries do no harm.
            foreach (uint uiCurrent in m_arReservedRegisters)
                if (uiCurrent == uiRegister)
                    return true;

            return false;
        }

        #endregion
    }
}
