// Written for this build: part of 101's own code that was not shipped.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An observation that takes its settings from the details cells of an alarm import file.</summary>
    public interface ISupportSimpleCsvImport
    {
        /// <summary>Takes the settings from the cells; the messages (null: none) name the line and column of a cell that doesn't fit.</summary>
        ICollection<IMessage> FillFromCsv(string[] cells, int nLine, int nFirstColumn);
    }
}
