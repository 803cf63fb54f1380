/*
 * Decides whether a child object type may sit under a parent by asking the device constraints
 * service about the PLC that owns the parent. The single-object overload forwards to the
 * type-based overload, passing no embedded types and an index of -1. Both overloads report through
 * the handled and acceptable out flags. CheckRelationships makes no decision and reports not
 * handled with a result of 0.
 */
namespace DeviceService
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase;

    [TypeGuid("{4974ff74-85e8-43ca-b7e2-c67eb503a30c}")]
    internal class ObjectRelationshipCheckProvider : IObjectRelationshipCheckProvider
    {
        #region IObjectRelationshipCheckProvider implementations

        public void CheckParentObjectAcceptance(
           int projectHandle,
           IObject obj,
           IObject parentObject,
           out bool handled,
           out bool acceptable)
        {
            this.CheckParentObjectAcceptance(projectHandle, obj.GetType(), null, parentObject, -1, out handled, out acceptable);
        }

        public void CheckParentObjectAcceptance(
            int projectHandle,
            Type childObjectType,
            Type[] embeddedChildObjectTypes,
            IObject parentObject,
            int index,
            out bool handled,
            out bool acceptable)
        {
            // The PLC is found from the parent, so the check uses the PLC's identification rather
            // than the parent's own device; embeddedChildObjectTypes and index are not used.
            var deviceIdentification = parentObject.GetPlcDeviceStubFromChild().GetDeviceIdentification();

            var isVerified = AP.DeviceConstraintsService.VerifyObjectRelationshipForPlc(deviceIdentification, childObjectType, out acceptable);

            if (isVerified)
            {
                handled = true;
            }
            else
            {
                // When the service could not verify, acceptable is forced to false, overriding
                // whatever the service wrote, and handled stays false to signal that no decision
                // was made.
                acceptable = false;
                handled = false;
            }
        }

        public void CheckRelationships(IObject obj, IObject parentObject, IObject[] childObjects, out bool handled, out int result)
        {
            handled = false;
            result = 0;
        }

        #endregion IObjectRelationshipCheckProvider implementations
    }
}
