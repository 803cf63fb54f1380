// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
using System;

namespace Fdt.Dtm.Functions
{
    /// <summary>A document that a DTM offers (a file or an address).</summary>
    public class DocumentReference
    {
        public DocumentReference()
        {
        }

        public DocumentReference(Uri pathOrUrl)
        {
            PathOrUrl = pathOrUrl;
        }

        public Uri PathOrUrl { get; set; }
    }
}
