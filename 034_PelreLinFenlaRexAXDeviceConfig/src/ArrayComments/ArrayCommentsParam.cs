/*
 * Holds, read-only, the variable, program object, compile context and view node that a caller
 * hands to the comments dialog through IArrayCommentsParam.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments
{
    class ArrayCommentsParam : IArrayCommentsParam
    {
        /// <summary>
        /// All values are stored as given, with no null checks; node is typed as object, so any
        /// view node can pass through.
        /// </summary>
        internal ArrayCommentsParam(IVariable variable, IMetaObjectStub metaObjectStub, IPreCompileContext context, object node)
        {
            Variable = variable;
            MetaObjectStub = metaObjectStub;
            CompileContext = context;
            VariableNode = node;
        }

        /// <summary>
        /// 変数
        /// </summary>
        public IVariable Variable { get; }

        /// <summary>
        /// プログラムのオブジェクト
        /// </summary>
        public IMetaObjectStub MetaObjectStub { get; }

        /// <summary>
        /// コンパイルコンテキスト
        /// </summary>
        public IPreCompileContext CompileContext { get; }

        /// <summary>
        /// 代入TreeViewのノード(宣言用TreeModelの場合はnull)
        /// </summary>
        public object VariableNode { get; }
    }
}
