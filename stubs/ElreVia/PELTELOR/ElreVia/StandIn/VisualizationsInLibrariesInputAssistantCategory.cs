// Stand-in of the host (IDE core) type VisualizationsInLibrariesInputAssistantCategory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The input assistant's category of the visualizations of the libraries: those of the other open projects (the
    /// stand-in's libraries), by their names.
    /// </summary>
    [TypeGuid("{1F6A9D24-8B35-4C71-9E02-D3B4C58A7E16}")]
    public class VisualizationsInLibrariesInputAssistantCategory : InputAssistantCategoryBase
    {
        public VisualizationsInLibrariesInputAssistantCategory()
        {
            Name = "Visualizations (libraries)";
        }

        public override IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return SystemInstances.Engine.Projects.Projects.Where(p => p.Handle != nProjectHandle)
                .SelectMany(p => VisualizationsInProjectInputAssistantCategory.Visualizations(p.Handle)).ToArray();
        }
    }
}
