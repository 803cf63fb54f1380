/*
 * Declares only the delegate that signals that a configuration grid item changed, passing the
 * changed BaseConfigGridItem to each handler.
 */
using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService;
using PelreLin.FenlaRex.Core;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    internal delegate void ItemChangedEvent(BaseConfigGridItem item);
}
