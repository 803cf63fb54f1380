/*
 * Checks that a path is present and ends with .par, ignoring case. It returns at most one error
 * message, tagged with the caller's instance id and device label, and examines nothing else about
 * the path.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{4F1D191A-1BBE-44CF-A7E0-E04A86A59FE5}")]
    class PathValidator : IPathValidator
    {
        private readonly string _fileNameExtension = ".par";

        public IList<IMessage> Validate(string path, System.Guid instanceId, string device)
        {
            var messages = new List<IMessage>();
            if (string.IsNullOrEmpty(path))
            {
                var errorMsg = Resources.VALIDATION_EMPTY_PATH;
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
                return messages;
            }

            // The extension must be found at length minus 4. So "x.par\y.txt" fails, while
            // "C:\b\x.PAR" passes.
            var index = path.LastIndexOf(_fileNameExtension, System.StringComparison.OrdinalIgnoreCase);
            if (index == -1 || index != path.Length - _fileNameExtension.Length)
            {
                var errorMsg = string.Format(Resources.VALIDATION_INVALID_PATH_INCORRECT_FILE, _fileNameExtension);
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
                return messages;
            }

            return messages;
        }
    }
}
