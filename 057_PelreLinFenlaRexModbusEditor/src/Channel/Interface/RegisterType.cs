/*
 * Each member's display text comes from LocalizedDescriptionAttribute, which looks up the given
 * key in Resources. When the key has no non-blank entry, the text shown is the key in double
 * brackets, for example "[[X_COIL]]".
 */
using PelreLin.FenlaRex.ModbusEditor.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    public enum RegisterType
    {
        [LocalizedDescription("NONE", typeof(Resources))]
        None = 0,
        [LocalizedDescription("D_REGISTER", typeof(Resources))]
        DRegister,
        [LocalizedDescription("X_COIL", typeof(Resources))]
        XCoil,
        [LocalizedDescription("Y_COIL", typeof(Resources))]
        YCoil,
        [LocalizedDescription("M_COIL", typeof(Resources))]
        MCoil,
        [LocalizedDescription("T_REGISTER", typeof(Resources))]
        TRegister,
        [LocalizedDescription("C_REGISTER", typeof(Resources))]
        CRegister,
        [LocalizedDescription("S_COIL", typeof(Resources))]
        SCoil,
        [LocalizedDescription("T_COIL", typeof(Resources))]
        TCoil,
        [LocalizedDescription("C_COIL", typeof(Resources))]
        CCoil,
        [LocalizedDescription("X_REGISTER", typeof(Resources))]
        XRegister,
        [LocalizedDescription("Y_REGISTER", typeof(Resources))]
        YRegister,
        [LocalizedDescription("SR_REGISTER", typeof(Resources))]
        SRRegister,
        [LocalizedDescription("E_REGISTER", typeof(Resources))]
        ERegister,
        [LocalizedDescription("SM_COIL", typeof(Resources))]
        SMCoil,
        [LocalizedDescription("IW_REGISTER", typeof(Resources))]
        IWRegister,
        [LocalizedDescription("MW_REGISTER", typeof(Resources))]
        MWRegister,
        [LocalizedDescription("QW_REGISTER", typeof(Resources))]
        QWRegister,
        [LocalizedDescription("IW_COIL", typeof(Resources))]
        IWCoil,
        [LocalizedDescription("MW_COIL", typeof(Resources))]
        MWCoil,
        [LocalizedDescription("QW_COIL", typeof(Resources))]
        QWCoil,
        [LocalizedDescription("IX_COIL", typeof(Resources))]
        IXCoil,
        [LocalizedDescription("MX_COIL", typeof(Resources))]
        MXCoil,
        /// <summary>
        /// QXCoil is last, so it has the highest value, 23.
        /// </summary>
        [LocalizedDescription("QX_COIL", typeof(Resources))]
        QXCoil
    }
}
