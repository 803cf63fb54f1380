// Written for this build: the network object plug-in's own INWLLanguageModelBuilder3 (not shipped), with only the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface INWLLanguageModelBuilder3 : INWLLanguageModelBuilder2
    {
        ICallExpression2 CreateNonFormalCallExpression(IExpression target, bool negate, string callee, IList<IExpression> inputAssignments, IList<IAssignmentExpression> outputAssignments);
        ISequenceStatement CreateStaticImplicitVariableDeclarationSnippet(IEnumerable<IImplicitVariable> variables);
    }
}
