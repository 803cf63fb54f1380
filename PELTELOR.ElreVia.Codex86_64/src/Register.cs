// Written for this build: part of 133's x86-64 back end (not shipped with the part's pieces).
using System;

namespace PELTELOR.ElreVia.Codex86_64
{
    /// <summary>One register of the processor and whether a value of the generated code holds it.</summary>
    public class Register
    {
        internal Register(Registername name)
        {
            Name = name;
        }

        public Registername Name { get; }

        /// <summary>The register's number in an instruction (0..15, bit 3 goes into the REX prefix).</summary>
        internal int Number
        {
            get { return (int)Name & 15; }
        }

        /// <summary>True for an SSE register (holds a REAL or LREAL).</summary>
        internal bool IsReal
        {
            get { return Name >= Registername.XMM0; }
        }

        internal bool InUse { get; private set; }

        /// <summary>Takes the register for a value; a register that holds a value already cannot be taken.</summary>
        public void Use()
        {
            if (InUse)
                throw new InvalidOperationException("Codex86_64: register " + Name + " is in use");
            InUse = true;
        }

        public void Free()
        {
            InUse = false;
        }

        public override string ToString()
        {
            return Name.ToString().ToLowerInvariant();
        }
    }
}
