/*
 * Shared view-to-model calls of the alarm editors: description and caption text, checking and
 * running standard commands by Guid, and disposal of the view. Focus is reported either for a
 * named control or for a table cell.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    using System;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;

    internal interface IAlarmObjectEditorViewListener 
    {
        string Description { get; }
        string Caption { get; }
        bool CanExecuteStandardCommand(Guid commandGuid);
        void ExecuteStandardCommand(Guid commandGuid);

        void PresentationLayerDisposed();

        void FocusGot(string stControl, int iCaretPosition);
        void FocusGot(EmbeddedSubelement eWhichTable, int iRow, int iColumn, int iCaretPosition);
    }
}
