/*
 * Hides task objects named "FoETask" from navigator controls by adding a filter callback, while
 * adding no rendering callback. The filter returns false, which hides the entry, only when the
 * object's type implements ITaskObject and its name equals FOE_TASK_NAME exactly.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.FoETask
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.NavigatorControl;
    using PELTELOR.ElreVia.TaskConfig;
    using System;

    /// <summary>
    /// HideFoETaskExtension.
    /// </summary>
    [TypeGuid("{D714F1E5-80A9-4EC1-A1A9-AF0DE7F535E6}")]
    internal class HideFoETaskExtension : INavigatorControlExtension
    {
        internal static string FOE_TASK_NAME = "FoETask";

        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return new NavigatorControlFilterCallback(FoETaskFilterCallback);
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return null;
        }

        /// <summary>
        /// 篩選回傳的物件，比傳回來的物件更少
        /// </summary>
        private bool FoETaskFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data)
        {
            // The name test is ordinal and case-sensitive. A task named "foetask" stays visible,
            // and so does a non-task object named "FoETask".
            return !typeof(ITaskObject).IsAssignableFrom(metaObject.ObjectType) || !metaObject.Name.Equals(FOE_TASK_NAME);
        }
    }
}
