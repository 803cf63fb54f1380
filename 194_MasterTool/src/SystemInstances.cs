/*
 * Gives this program short names for the engine, frame window, message storage and option storage,
 * forwarding every read to the matching AP property so nothing is cached here.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

namespace MasterTool
{
  static class SystemInstances
  {
    public static IEngine Engine => AP.Engine;
    public static IWinFormWrapper FrameForm => AP.FrameForm;
    public static IMessageStorage MessageStorage => AP.MessageStorage;
    public static IOptionStorage OptionStorage => AP.OptionStorage;
  }
}
