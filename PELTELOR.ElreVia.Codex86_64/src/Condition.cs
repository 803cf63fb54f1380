// Written for this build: part of 133's x86-64 back end (not shipped with the part's pieces).
namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>The condition codes of x86 (the low 4 bits of Jcc, SETcc and CMOVcc).</summary>
    internal enum Condition
    {
        O, NO, B, AE, E, NE, BE, A, S, NS, P, NP, L, GE, LE, G
    }
}
