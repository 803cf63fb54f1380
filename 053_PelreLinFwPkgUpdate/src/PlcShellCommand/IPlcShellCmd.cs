/*
 * Describes one PLC shell command: its text, its parameter separator and its named parameters. It
 * also turns reply text into a string dictionary, and that dictionary type is what GetStatusCode
 * takes to produce a StatusCode.
 */
using System.Collections.Generic;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public interface IPlcShellCmd
    {
        string Description { get; }

        string Command { get; }

        string ParamSeparator { get; }

        IDictionary<string, string> Parameters { get; }

        void SetParameterValue(string paramId, string value);

        string GetParameterValue(string paramId);

        IDictionary<string, string> GetResults(string text);

        Communication.StatusCode GetStatusCode(IDictionary<string, string> result);
    }
}
