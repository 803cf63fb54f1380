// Stand-in of the host (IDE core) type VisualizationsInProjectInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The input assistant's category of the visualizations of the project (an item per visualization, by its name).</summary>
    [TypeGuid("{C8B35E71-2D9A-4F46-B0E3-5A7D19F2C684}")]
    public class VisualizationsInProjectInputAssistantCategory : InputAssistantCategoryBase
    {
        public VisualizationsInProjectInputAssistantCategory()
        {
            Name = "Visualizations";
        }

        public override IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return Visualizations(nProjectHandle).ToArray();
        }

        /// <summary>An item per visualization object of the project.</summary>
        internal static System.Collections.Generic.IEnumerable<IInputAssistantItem> Visualizations(int nProjectHandle)
        {
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            return objectMgr.GetAllObjects(nProjectHandle)
                .Select(g => objectMgr.GetMetaObjectStub(nProjectHandle, g))
                .Where(mos => typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
                .Select(mos => (IInputAssistantItem)new InputAssistantItem(mos.Name, null));
        }
    }
}
