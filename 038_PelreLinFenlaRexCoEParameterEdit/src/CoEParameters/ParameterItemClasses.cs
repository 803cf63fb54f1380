using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Reporting;
using _3S.ElreVia.DeviceObject;
using Utils = PelreLin.FenlaRex.CoEParameterEditor.ESIParser.Utils;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService;
using PelreLin.FenlaRex.Core;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    /// <summary>
    /// Raised with the grid item whose value changed, so listeners can refresh it or mark it as
    /// changed.
    /// </summary>
    internal delegate void ItemChangedEvent(BaseConfigGridItem item);
}
