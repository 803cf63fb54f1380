// Stand-in of the host (IDE core) type _ICase: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _ICase
    {
        _ICaseLabelStatement _Label { get; }
        _IStatement _Controlled { get; }
    }
}
