using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Views;

namespace MasterTool
{
  /// <summary>
  /// Each getter reads AP on every call, so nothing is cached here.
  /// </summary>
  static class SystemInstances
  {
    public static IEngine Engine => AP.Engine;
    public static IWinFormWrapper FrameForm => AP.FrameForm;
    public static IMessageStorage MessageStorage => AP.MessageStorage;
    public static IOptionStorage OptionStorage => AP.OptionStorage;
  }
}
