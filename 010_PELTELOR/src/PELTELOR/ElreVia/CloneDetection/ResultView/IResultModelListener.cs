/*
 * Declares the calls that push display state to a clone result display: enabling an editor pane,
 * supplying the summary or detail table model, showing the mass limits, current mass and filter,
 * showing a selected clone, and closing.
 */
using PELTELOR.ElreVia.CloneDetection.ResultView.TableModel;
using PELTELOR.ElreVia.TextDocument;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    internal interface IResultModelListener
    {
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);

        void SetTableModel(SummaryTableModel tableModel);

        void SetTableModel(ResultTableModel tableModel);

        void ShowMinimumMass(int? iMass);

        void ShowMaximumMass(int? iMass);

        void ShowMass(int iMass);

        void ShowFilter(string stFilter);

        void ShowSelectedClone(EEditorPosition eWhichClone, string stCloneContainingPOU);

        /// <summary>
        /// Shows the clone from a text document, with the source positions listed in
        /// positionsToMark highlighted.
        /// </summary>
        void ShowSelectedClone(EEditorPosition eWhichClone, ITextDocument textDoc, IEnumerable<SourcePositionDescription> positionsToMark);

        void Close();
    }
}
