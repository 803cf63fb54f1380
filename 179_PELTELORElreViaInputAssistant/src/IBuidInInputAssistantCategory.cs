/*
 * Declares one settable property through which a built-in input assistant category holds its input
 * assistant scope.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IBuidInInputAssistantCategory
    {
        InputAssistantScope AssistantScope { get; set; }
    }
}
