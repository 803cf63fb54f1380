/*
 * Validates a backup file name in stages: present, ending in .par, non-empty stem, stem of at most
 * 80 characters, then stem made of letters, digits and underscores starting with a letter or
 * digit. It stops at the first failed stage, so at most one error message is returned.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{C7BDB7E0-F0B5-4447-B156-1533DCBDECAE}")]
    class FileNameValidator : IFileNameValidator
    {
        private readonly string _fileNameExtension = ".par";
        private readonly int _maxFileNameLength = 80;

        public IList<IMessage> Validate(string fileName, System.Guid instanceId, string device)
        {
            var messages = new List<IMessage>();
            if (string.IsNullOrEmpty(fileName))
            {
                var errorMsg = Resources.VALIDATION_EMPTY_FILE_NAME;
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
                return messages;
            }

            // The search ignores case, so "Data.PAR" is accepted. The index must equal length
            // minus 4, so "a.par.txt" fails because it finds index 1 where 5 is required.
            var index = fileName.LastIndexOf(_fileNameExtension, System.StringComparison.OrdinalIgnoreCase);
            if (index == -1 || index != fileName.Length - _fileNameExtension.Length)
            {
                var errorMsg = string.Format(Resources.VALIDATION_FILE_NAME_NO_EXTENSION, _fileNameExtension);
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
                return messages;
            }

            // The stem excludes the extension, so ".par" on its own leaves an empty stem and is
            // reported as an empty name.
            var subFileName = fileName.Substring(0, index);
            if (string.IsNullOrEmpty(subFileName))
            {
                var errorMsg = Resources.VALIDATION_EMPTY_FILE_NAME;
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
                return messages;
            }

            // An 81-character stem stops here with the length message rather than the generic
            // invalid-name message.
            if (subFileName.Length > _maxFileNameLength)
            {
                var errorMsg = string.Format(Resources.VALIDATION_EXCEED_MAX_FILE_NAME_LENGTH, _maxFileNameLength);
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
                return messages;
            }

            // Rejects stems such as "_data" (leading underscore) or "my data" (space); the {0,79}
            // bound gives the same 80-character limit as the check above.
            var reg = new Regex("^[0-9a-zA-Z][0-9a-zA-Z_]{0,79}$");
            if (!reg.IsMatch(subFileName))
            {
                var errorMsg = Resources.VALIDATION_INVALID_FILE_NAME;
                var message = new Message(instanceId, Severity.Error, errorMsg, device);
                messages.Add(message);
            }

            return messages;
        }
    }
}
