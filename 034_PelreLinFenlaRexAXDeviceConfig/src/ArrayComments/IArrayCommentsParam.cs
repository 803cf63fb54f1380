/*
 * Bundles what the set-comments dialog receives: the variable, its object stub, a pre-compile
 * context and an untyped variable node.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    internal interface IArrayCommentsParam
    {
        IVariable Variable { get; }

        IMetaObjectStub MetaObjectStub { get; }

        IPreCompileContext CompileContext { get; }

        object VariableNode { get; }
    }
}
