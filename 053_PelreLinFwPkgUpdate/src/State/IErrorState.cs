/*
 * Extends IState with the ErrorCode that a failed state reports.
 */
using PelreLin.FwPkg.Update.Communication;

namespace PelreLin.FwPkg.Update.State
{
    public interface IErrorState : IState
    {
        ErrorCode ErrorCode { get; }
    }
}
