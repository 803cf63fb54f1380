namespace SafetyToolOem
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.NavigatorControl;

    /// <summary>
    /// Represents the device standard explicit connector without slot as a sub node object.
    /// </summary>
    [TypeGuid("66c5643c-577d-4b05-a806-804a804bcd95")]
    public class NavigatorControlExtension : INavigatorControlExtension
    {
        /// <summary>
        /// Gets the filter callback.
        /// </summary>
        /// <param name="control">The navigator control.</param>
        /// <returns>The filter callback.</returns>
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            // The same filter method is returned for every control; it checks which view it is
            // handling each time it is called.
            return this.FilterNavigatorControl;
        }

        /// <summary>
        /// Gets the rendering callback.
        /// </summary>
        /// <param name="control">The navigator control.</param>
        /// <returns>The rendering callback.</returns>
        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            // Null leaves the rendering unchanged.
            return null;
        }

        /// <summary>
        /// Filter the navigatior control. Test if controls results have to be filtered.
        /// </summary>
        /// <param name="control">The navigator control.</param>
        /// <param name="metaObject">The meta object.</param>
        /// <param name="data">The navigator data.</param>
        /// <returns>False to exclude this 'metaObject'.</returns>
        private bool FilterNavigatorControl(INavigatorControl control, IMetaObjectStub metaObject, object data)
        {
            // Only the device view is filtered, and root objects are always kept.
            if (control.StructuredViewGuid == NavigatorControlExtension._deviceGuid
                && metaObject.ParentObjectGuid != Guid.Empty)
            {
                bool isExplicit = typeof(IExplicitConnector).IsAssignableFrom(metaObject.ObjectType);
                bool isSlot = typeof(ISlotDeviceObject).IsAssignableFrom(metaObject.ObjectType);
                if (isSlot || isExplicit)
                {
                    // Slot and explicit-connector nodes stay visible only when their direct parent
                    // is a device of type 40065. Returning false hides all the others.
                    var isSafetySlotParent = DeviceHelper.IsParent(metaObject, 1, 40065);
                    return !isSafetySlotParent;
                }
            }

            // True keeps every object this filter does not handle.
            return true;
        }

        /// <summary>
        /// Unique identifier for devices views provided by the device object extensions.
        /// </summary>
        private static readonly Guid _deviceGuid = new Guid("{d9b2b2cc-ea99-4c3b-aa42-1e5c49e65b84}");
    }
}
