// Written for this build: the network object plug-in's own INWLLanguageModelBuilder (not shipped), with only the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLLanguageModelBuilder
    {
        IVariableDeclarationListStatement CreateImplicitVariableDeclarations(IEnumerable<IImplicitVariable> variables, string action);
    }
}
