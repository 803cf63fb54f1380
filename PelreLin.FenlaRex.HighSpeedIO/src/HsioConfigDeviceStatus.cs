// Written for this build (part 056's own missing code): the parameter identifiers that enable the logical functions
// of the high-speed IO ("<function><channel>_FunctionEnable"), as the parsers list them (the AX3 parser lists the same
// texts inline).
namespace PelreLin.FenlaRex.HighSpeedIO
{
    internal static class HsioConfigDeviceStatus
    {
        internal const string SSI_FUNC_ENABLE = "SSI_FunctionEnable";
        internal const string CNT0_FUNC_ENABLE = "Cnt0_FunctionEnable";
        internal const string CNT1_FUNC_ENABLE = "Cnt1_FunctionEnable";
        internal const string CNT2_FUNC_ENABLE = "Cnt2_FunctionEnable";
        internal const string CNT3_FUNC_ENABLE = "Cnt3_FunctionEnable";
        internal const string CNT4_FUNC_ENABLE = "Cnt4_FunctionEnable";
        internal const string CNT5_FUNC_ENABLE = "Cnt5_FunctionEnable";
        internal const string CNT6_FUNC_ENABLE = "Cnt6_FunctionEnable";
        internal const string CNT7_FUNC_ENABLE = "Cnt7_FunctionEnable";
        internal const string TMR0_FUNC_ENABLE = "Tmr0_FunctionEnable";
        internal const string TMR1_FUNC_ENABLE = "Tmr1_FunctionEnable";
        internal const string TMR2_FUNC_ENABLE = "Tmr2_FunctionEnable";
        internal const string TMR3_FUNC_ENABLE = "Tmr3_FunctionEnable";
        internal const string TMR4_FUNC_ENABLE = "Tmr4_FunctionEnable";
        internal const string TMR5_FUNC_ENABLE = "Tmr5_FunctionEnable";
        internal const string TMR6_FUNC_ENABLE = "Tmr6_FunctionEnable";
        internal const string TMR7_FUNC_ENABLE = "Tmr7_FunctionEnable";
        internal const string CAP0_FUNC_ENABLE = "Cap0_FunctionEnable";
        internal const string CAP1_FUNC_ENABLE = "Cap1_FunctionEnable";
        internal const string CAP2_FUNC_ENABLE = "Cap2_FunctionEnable";
        internal const string CAP3_FUNC_ENABLE = "Cap3_FunctionEnable";
        internal const string CAP4_FUNC_ENABLE = "Cap4_FunctionEnable";
        internal const string CAP5_FUNC_ENABLE = "Cap5_FunctionEnable";
        internal const string CAP6_FUNC_ENABLE = "Cap6_FunctionEnable";
        internal const string CAP7_FUNC_ENABLE = "Cap7_FunctionEnable";
        internal const string CMP0_FUNC_ENABLE = "Cmp0_FunctionEnable";
        internal const string CMP1_FUNC_ENABLE = "Cmp1_FunctionEnable";
        internal const string CMP2_FUNC_ENABLE = "Cmp2_FunctionEnable";
        internal const string CMP3_FUNC_ENABLE = "Cmp3_FunctionEnable";
        internal const string CMP4_FUNC_ENABLE = "Cmp4_FunctionEnable";
        internal const string CMP5_FUNC_ENABLE = "Cmp5_FunctionEnable";
        internal const string CMP6_FUNC_ENABLE = "Cmp6_FunctionEnable";
        internal const string CMP7_FUNC_ENABLE = "Cmp7_FunctionEnable";
        internal const string PO0_FUNC_ENABLE = "Po0_FunctionEnable";
        internal const string PO1_FUNC_ENABLE = "Po1_FunctionEnable";
        internal const string PO2_FUNC_ENABLE = "Po2_FunctionEnable";
        internal const string PO3_FUNC_ENABLE = "Po3_FunctionEnable";
        internal const string INTERRUPT0_FUNC_ENABLE = "Interrupt0_FunctionEnable";
        internal const string INTERRUPT1_FUNC_ENABLE = "Interrupt1_FunctionEnable";
        internal const string INTERRUPT2_FUNC_ENABLE = "Interrupt2_FunctionEnable";
        internal const string INTERRUPT3_FUNC_ENABLE = "Interrupt3_FunctionEnable";
        internal const string INTERRUPT4_FUNC_ENABLE = "Interrupt4_FunctionEnable";
        internal const string INTERRUPT5_FUNC_ENABLE = "Interrupt5_FunctionEnable";
        internal const string INTERRUPT6_FUNC_ENABLE = "Interrupt6_FunctionEnable";
        internal const string INTERRUPT7_FUNC_ENABLE = "Interrupt7_FunctionEnable";
        internal const string INTERRUPT8_FUNC_ENABLE = "Interrupt8_FunctionEnable";
        internal const string INTERRUPT9_FUNC_ENABLE = "Interrupt9_FunctionEnable";
        internal const string INTERRUPT10_FUNC_ENABLE = "Interrupt10_FunctionEnable";
        internal const string INTERRUPT11_FUNC_ENABLE = "Interrupt11_FunctionEnable";
        internal const string INTERRUPT12_FUNC_ENABLE = "Interrupt12_FunctionEnable";
        internal const string INTERRUPT13_FUNC_ENABLE = "Interrupt13_FunctionEnable";
        internal const string INTERRUPT14_FUNC_ENABLE = "Interrupt14_FunctionEnable";
        internal const string INTERRUPT15_FUNC_ENABLE = "Interrupt15_FunctionEnable";
        internal const string INTERRUPT16_FUNC_ENABLE = "Interrupt16_FunctionEnable";
        internal const string INTERRUPT17_FUNC_ENABLE = "Interrupt17_FunctionEnable";
    }
}
