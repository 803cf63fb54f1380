/*
 * Wraps a PLC shell session: connect to an online device, run commands (with a separate method for
 * worker threads), check results, then disconnect. Methods return strings and give command results
 * through out. Status codes and the underlying core executor are exposed as properties.
 */
namespace PelreLin.FenlaRex.ParamBackupRestore
{
  using PELTELOR.ElreVia.Core.Online;

  public interface IPlcShellCmdExecutor
  {
    string Connect(IOnlineDevice22 onlineDevice);

    string Execute(string sCmd, out string sResult);

    string ExecutefromWorkerThread(string sCmd, out string sResult);

    string Disconnect();

    string CheckResult(string sResult);

    string StatusCodeGroup { get; }

    string SucceedCode { get; }

    PelreLin.FenlaRex.Core.Interface.IPlcShellCmdExecutor Exectuor { get; }
  }
}
