// Stand-in of the host (IDE core) type IProjectModel2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A project model that puts its own formats into a dragged data object and evaluates dropped data itself.</summary>
    public interface IProjectModel2 : IProjectModel
    {
        void CustomizeDataObject(DataObject dataObject);

        /// <summary>The objects the drop created, or null when the model does not take the data.</summary>
        Guid[] EvaluateDataObject(IDataObject dataObject);
    }
}
