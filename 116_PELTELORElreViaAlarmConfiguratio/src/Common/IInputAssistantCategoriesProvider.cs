/*
 * Returns input assistant categories chosen by an object the caller supplies.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    using PELTELOR.ElreVia.InputAssistant;

    interface IInputAssistantCategoriesProvider
    {
        IInputAssistantCategory[] GetCategories(object distingguishingObject);
    }
}
