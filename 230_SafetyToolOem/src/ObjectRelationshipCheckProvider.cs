/*
 * Decides whether a device object may be placed under a given parent, answering through the
 * handled and acceptable out flags. The object-based overload first delegates to the type-based
 * overload and then applies its own rules only to device objects that are neither slot devices nor
 * explicit connectors. Under a top-level parent, the object is refused if the parent's existing
 * sub-objects already include a device stub matched by 40064. Under a parent whose own parent is a
 * 40064 device, only the identifications "00CE 3810" and "00CE 5001" are allowed. Any case no rule
 * catches leaves both flags false, as set by the delegated overload.
 */
namespace SafetyToolOem
{
    using System;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// This object relationship provider check the the relationship of the parent 
    /// object to child objects.
    /// </summary>
    [TypeGuid("{0661e905-9250-4b0c-a617-172c6c366572}")]
    sealed class ObjectRelationshipCheckProvider : IObjectRelationshipCheckProvider
    {
        /// <inheritdoc/>
        public void CheckParentObjectAcceptance(int projectHandle, IObject obj, IObject parentObject, out bool handled, out bool acceptable)
        {           
            // Implementation of IObjectRelationshipCheckProvider is separated by 
            // child object type and the parent object.
            // 1. All child type will be delegated to the below implement.
            this.CheckParentObjectAcceptance(
                projectHandle, 
                obj.GetType(),
                null, 
                parentObject, 
                -1,
                out handled, 
                out acceptable);

            // A handled answer from the type-based overload wins, and its acceptable value is
            // passed through unchanged.
            if (handled)
            {
                return;
            }

            // 2. It a safety device.
            var deviceObj = obj as IDeviceObject;
            // A null parent, a non-device object, a slot device or an explicit connector falls
            // through unhandled.
            if (parentObject != null
                && deviceObj != null
                && !(deviceObj is ISlotDeviceObject)
                && !(deviceObj is IExplicitConnector))
            {
                if (DeviceHelper.IsTopLevel(parentObject))
                {
                    var topLevelDevices = DeviceHelper.GetDevicesStubs(
                        40064,
                        projectHandle,
                        parentObject.MetaObject.SubObjectGuids);
                    // Example: adding a device under a top-level parent that already holds a stub
                    // matched by 40064 ends here as handled and not acceptable.
                    if (topLevelDevices.Any())
                    {
                        handled = true;
                        acceptable = false;
                        return;
                    }
                }
                else if (DeviceHelper.IsDevice(
                    projectHandle,
                    parentObject.MetaObject.ParentObjectGuid,
                    40064))
                {
                    string id = deviceObj.DeviceIdentification.Id;

                    // The comparison is exact and case-sensitive, so an id that differs only in
                    // case or spacing is refused.
                    if (id != "00CE 3810"
                        && id != "00CE 5001")
                    {
                        handled = true;
                        acceptable = false;
                        return;
                    }
                }
            }
        }

        /// <inheritdoc/>
        public void CheckParentObjectAcceptance(int projectHandle, Type childObjectType, Type[] embeddedChildObjectTypes, IObject parentObject, int index, out bool handled, out bool acceptable)
        {
            handled = false;
            acceptable = false;
        }

        /// <inheritdoc/>
        public void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool handled, out int result)
        {
            handled = false;
            result = 0;
        }
    }
}
