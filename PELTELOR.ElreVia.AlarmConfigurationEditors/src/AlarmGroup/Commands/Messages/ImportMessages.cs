// Written for this build: part of 116's own code that was not shipped: the messages of the alarm import.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.Messages
{
    [TypeGuid("{8483CC18-3E58-49A0-816A-E6D326FB455F}")]
    internal sealed class ImportMessageCategory : IMessageCategory
    {
        internal static ImportMessageCategory Singleton { get; } = new ImportMessageCategory();

        ImportMessageCategory()
        {
        }

        public string Text
        {
            get { return Strings.ImportMessageCategory_Text; }
        }

        public Icon Icon
        {
            get { return null; }
        }
    }

    /// <summary>A message about a cell of the import file: its line (from 0, comment lines counted) and column (-1: none).</summary>
    internal class AlarmImportMessage : IMessage
    {
        internal AlarmImportMessage(string stText, Severity severity, int nLine, int nColumn)
        {
            Text = stText;
            Severity = severity;
            Line = nLine;
            Column = nColumn;
        }

        public string Text { get; }

        public Severity Severity { get; }

        internal int Line { get; }

        internal int Column { get; }

        public int ProjectHandle { get { return -1; } }

        public Guid ObjectGuid { get { return Guid.Empty; } }

        public long Position { get { return Line; } }

        public short PositionOffset { get { return (short)Column; } }

        public short Length { get { return 0; } }

        public override string ToString()
        {
            return Line < 0 ? Text : Column < 0 ? string.Format("({0}) {1}", Line + 1, Text) : string.Format("({0},{1}) {2}", Line + 1, Column + 1, Text);
        }
    }

    /// <summary>The last message of an import: whether the file had errors or warnings.</summary>
    internal sealed class AlarmImportFinalMessage : AlarmImportMessage
    {
        internal AlarmImportFinalMessage(bool bWarningMessageExists, bool bErrorMessageExists)
            : base(bErrorMessageExists ? Strings.ImportFinishedErrors_Text : bWarningMessageExists ? Strings.ImportFinishedWarnings_Text : Strings.ImportFinished_Text,
                   bErrorMessageExists ? Severity.Error : bWarningMessageExists ? Severity.Warning : Severity.Information, -1, -1)
        {
        }
    }
}
