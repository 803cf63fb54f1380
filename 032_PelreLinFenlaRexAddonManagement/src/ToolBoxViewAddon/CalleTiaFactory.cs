using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.AddonManagement.ToolBoxViewAddon
{
    /// <summary>
    /// This TypeGuid is the factory id that EvvoLiaCommand opens, so the two must stay
    /// equal.
    /// </summary>
    [TypeGuid("{0E27A15A-B16A-44B6-B1DC-A26165DECA7D}")]
    public class CalleTiaFactory : IViewFactory
    {
        public string Description => "DIA ToolBox Factory";

        public Icon LargeIcon => null;

        public string Name => null;

        public Icon SmallIcon => null;

        public IView Create()
        {
            // Returns null when the toolbox addon was not imported.
            return ToolBoxViewAddonModel.Instance.ToolBoxViewManagerAddon?.GetView();
        }
    }
}
