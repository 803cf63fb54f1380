using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// 編譯前處理
    /// </summary>
    [TypeGuid("{4168D143-2C4B-4450-B3F4-021154AEDE5A}")]
    public interface IBeforeCompiler
    {
        /// <summary>
        /// 是否處理指定的節點
        /// </summary>
        /// <param name="node">節點</param>
        MatchCode GetMatch(IPSNode node);

        /// <summary>
        /// 編譯前呼叫
        /// </summary>
        /// <param name="node">節點</param>
        void OnBeforeCompile(IPSNode node);
    }
}
