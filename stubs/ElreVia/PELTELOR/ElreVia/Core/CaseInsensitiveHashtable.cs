// Stand-in of the host (IDE core) type CaseInsensitiveHashtable: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A hash table whose string keys are compared ignoring case.</summary>
    public class CaseInsensitiveHashtable : Hashtable
    {
        public CaseInsensitiveHashtable()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
