/*
 * Carries one variable's data for IVariableModel: the language-model variable, its name, type,
 * scope and size, its address range as text and as bit and byte ranges, a status, position and
 * length, a memory name, and the names of conflicting variables. It has no logic of its own.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    using Interface;

    class VariableMode : IVariableModel
    {
        public IVariable Variable { get; set; }

        public IList<string> ConflictVariable { get; set; }

        public string AddressRange { get; set; }

        public string Scope { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public VariableStatus Status { get; set; }

        public int Size { get; set; }

        public VarAddrBitRange AddrBitRange { get; set; }

        public VarAddrByteRange AddrByteRange { get; set; }

        public Guid ObjGuid { get; set; }

        public long Position { get; set; }

        public long PositionLength { get; set; }

        public MemoryNameTypes MemoryName { get; set; }
    }
}
