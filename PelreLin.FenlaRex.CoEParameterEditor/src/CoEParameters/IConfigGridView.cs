// Written for this build: what a parameter view model asks of the grid that shows it (its ConfigGridContainer). The view
// model's View is of this type (a one-line mend of ODParametersViewModel: a property of the WPF control's type made the
// view model's class unloadable where WPF does not load, e.g. under Mono, and with it the upload/download/compare logic).
namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    using System.Collections.Generic;

    public interface IConfigGridView
    {
        /// <summary>Shows the rows anew (after their values changed).</summary>
        void Refresh();

        /// <summary>Shows only the rows whose value in the column is one of the selected values.</summary>
        void SetFilterSelectedItems(string columnName, IList<string> selectedItems);

        /// <summary>Shows only the rows that hold the text.</summary>
        void SetSearchText(string searchText);
    }
}
