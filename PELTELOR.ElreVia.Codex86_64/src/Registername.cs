// Written for this build: part of 133's x86-64 back end (not shipped with the part's pieces).
namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>
    /// The registers of an x86-64 processor in the order of their encoding: the general purpose registers
    /// RAX..R15 (numbers 0..15), then the SSE registers XMM0..XMM15 (numbers 0..15 again).
    /// </summary>
    public enum Registername
    {
        RAX, RCX, RDX, RBX, RSP, RBP, RSI, RDI, R8, R9, R10, R11, R12, R13, R14, R15,
        XMM0, XMM1, XMM2, XMM3, XMM4, XMM5, XMM6, XMM7, XMM8, XMM9, XMM10, XMM11, XMM12, XMM13, XMM14, XMM15
    }
}
