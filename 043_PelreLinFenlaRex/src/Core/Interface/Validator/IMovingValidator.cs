using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Interface.Validator
{
    /// <summary>
    /// Checks whether a node may be moved under a new parent.
    /// </summary>
    public interface IMovingValidator : IValidator
    {
        /// <summary>
        /// 对指定的节点进行合法性验证
        /// </summary>
        /// <param name="pSMove"> 需要进行验证的 PSNode 节点对象. </param>
        /// <param name="result"> 验证的结果</param>
        /// <returns> true, 验证成功 false, 验证失败，验证错误消息存储在 result 中</returns>
        bool ValidateMoving(IPSMove pSMove, IPSNode parentNode, IValidationResult result);
    }
}
