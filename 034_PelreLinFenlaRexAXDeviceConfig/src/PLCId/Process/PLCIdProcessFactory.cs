/*
 * Maps a PlcIDFunType to the process that carries it out, handing the same parameters object to
 * the new process. Any other value yields null, so callers must check the result before calling
 * Execute.
 */
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process
{
    public class PLCIdProcessFactory
    {
        public static PLCIdProcess Create(PlcIDFunType type, IActionParameters actionParameters)
        {
            switch (type)
            {
                case PlcIDFunType.ClearPLCId:
                    return new ClearPLCIdProcess(actionParameters);
                case PlcIDFunType.SetPLCId:
                    return new SetPLCIdProcess(actionParameters);
                case PlcIDFunType.VerifyPLCId:
                    return new VerifyPLCIdProcess(actionParameters);
                case PlcIDFunType.PLCIdExist:
                    return new ExistPLCIdProcess(actionParameters);
                default:
                    return null;
            }
        }
    }
}
