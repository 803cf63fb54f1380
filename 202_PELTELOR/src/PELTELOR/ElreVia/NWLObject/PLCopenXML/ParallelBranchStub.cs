/*
 * Holds the parsed parts of a parallel branch: its id, its input connection, the connections of
 * its subtrees and its operation mode. Only Trees can be replaced after construction.
 */
using System;
using System.Collections.Generic;

using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    internal class ParallelBranchStub
    {
        public ulong Id { get; }

        public ConnectionPointIn Input { get; }

        public IList<ConnectionPointIn> Trees { get; set; }

        public OperationMode Mode { get; }

        public ParallelBranchStub(ulong id, string stMode, ConnectionPointIn cpiInput, IList<ConnectionPointIn> cpiTrees)
        {
            Id = id;
            // Any mode other than "sce", in any case, becomes FENLARIA; a null stMode throws.
            Mode = stMode.ToLowerInvariant() == "sce" ? OperationMode.SCE : OperationMode.FENLARIA;
            Input = cpiInput;
            Trees = cpiTrees;
        }
    }
}
