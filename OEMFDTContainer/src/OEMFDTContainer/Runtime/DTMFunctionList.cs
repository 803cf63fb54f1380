// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;
using Fdt.Dtm.Functions;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The functions a DTM offers.</summary>
    public class DTMFunctionList
    {
        public DTMFunctionList(List<FunctionItem> items)
        {
            FunctionItems = items ?? new List<FunctionItem>();
        }

        public List<FunctionItem> FunctionItems { get; private set; }
    }
}
