/*
 * Immutable pair returned for a shell command: an error value of any enum type and the result
 * text, both fixed at construction.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using System;

namespace PelreLin.FenlaRex.Core.ShellCmds
{
    internal class ShellCmdResult : IShellCmdResult
    {
        internal ShellCmdResult(Enum error, string result)
        {
            Error = error;
            Result = result;
        }

        public System.Enum Error { get; }
        public string Result { get; }
    }
}
