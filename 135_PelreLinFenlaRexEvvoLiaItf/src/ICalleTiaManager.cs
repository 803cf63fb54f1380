using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.EvvoLia.Itf
{
    /// <summary>
    /// Dia ToolBox Manager
    /// </summary>
    public interface ICalleTiaManager
    {
        /// <summary>
        /// Gets the EvvoLia
        /// </summary>
        /// <returns>EvvoLia</returns>
        IEvvoLia GetView();

        /// <summary>
        /// Notifies that the view is opened
        /// </summary>
        /// <param name="editorViewInFront">IView</param>
        void ViewOpened(IView editorViewInFront);

        /// <summary>
        /// save data
        /// </summary>
        void SaveDate();

        /// <summary>
        /// Object modified
        /// </summary>
        void ObjectModified();

    }

}
