using System;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Command base class for commands, which are only visible while a test table view is active.
    /// </summary>
    public abstract class AbstractElementCommand
    {
        /// <summary>
        /// Commands are shown only while a table view is active, whether or not the menu is a
        /// context menu.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return UiHelper.TableView != null;
        }

        #region ICommand Members

        public Guid Category
        {
            get { return TestTableEditorCategory.CategoryGuid; }
        }
        
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        #endregion
    }
}
