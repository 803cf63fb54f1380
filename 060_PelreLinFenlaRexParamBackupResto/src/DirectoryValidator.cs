/*
 * Checks that a directory string is present and shaped like a drive-rooted Windows path. Problems
 * come back as error messages tagged with the caller's instance id and device label, and an empty
 * list means the directory is acceptable.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{FC8B197F-3D52-4E4A-A2A8-9588D8E4BAB9}")]
    class DirectoryValidator : IDirectoryValidator
    {
        public IList<IMessage> Validate(string Directory, System.Guid instanceId, string device)
        {
            var messages = new List<IMessage>();

            if (string.IsNullOrEmpty(Directory))
            {
                var errorMsg = Resources.VALIDATION_EMPTY_DIRECTORY;
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
                // Returning here means an empty input is not also reported as malformed.
                return messages;
            }

            // Requires a drive letter, colon and backslash, such as C:\Backups\Line1. After that
            // it rejects slash, colon, asterisk, question mark, quote, angle brackets, pipe and
            // comma; backslashes are allowed, and a bare "C:\" passes.
            var reg = new Regex("^([a-zA-Z]:\\\\)[^\\/\\:\\*\\?\\\"\\<\\>\\|\\,]*$");
            if (!reg.IsMatch(Directory))
            {
                var errorMsg = Resources.VALIDATION_INVALID_DIRECTORY;
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
            }

            return messages;
        }
    }
}
