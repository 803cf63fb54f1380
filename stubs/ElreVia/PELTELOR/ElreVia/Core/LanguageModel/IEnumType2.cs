// Stand-in of the host (IDE core) type IEnumType2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IEnumType2 : IType
    {

        /// <summary>The enumeration's base: ENUM, or ENUM with its underlying type.</summary>
        IType BaseType { get; }
    }
}
