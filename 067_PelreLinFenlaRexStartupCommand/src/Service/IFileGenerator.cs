/*
 * Contract for writing a command list into a target directory.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.StartupCommand.Service
{
    interface IFileGenerator
    {
        string GetPath();

        bool Generate(string targetDir, IList<CommandViewModelBase> cmdList);

        bool PreGenerate(string targetDir, IList<CommandViewModelBase> cmdList);
    }
}
