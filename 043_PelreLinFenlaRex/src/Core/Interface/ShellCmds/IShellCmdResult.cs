/*
 * A shell command's text result, with its error typed as a general Enum.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface.ShellCmds
{
    public interface IShellCmdResult
    {
        Enum Error { get; }
        string Result { get; }
    }
}
