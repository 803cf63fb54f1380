using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Collections.Generic;
using ALDARIO.ToolBox.Interfaces.Controls;

namespace ALDARIO.Configurator.Interfaces
{
    /// <summary>
    /// This is the configurator's diagram editor view. It adds selection by item ID on top of the
    /// general diagram wrapper and the editor contracts.
    /// </summary>
    public interface IConfiguratorDiagramViewWrapper : IDiagramViewWrapper, IEditorView, IEditor, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Selects the items by ID.
        /// </summary>
        /// <param name="idsToSelect">The ids to select.</param>
        void SelectItemsByID(params Guid[] idsToSelect);

        /// <summary>
        /// Selects the items by ID.
        /// </summary>
        /// <param name="idsToSelect">The IDS to select.</param>
        void SelectItemsByID(IEnumerable<Guid> idsToSelect);
    }
}
