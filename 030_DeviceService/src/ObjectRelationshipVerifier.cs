/*
 * Reports object types found under a PLC device that the PLC's constraints exclude. The
 * constructor picks the constraints entry matching the PLC from all providers, and Verify uses
 * that entry's exclude filter. Verify walks every descendant of the PLC stub, collects the
 * distinct object types and yields one error for each excluded type. Because Verify is an
 * iterator, no lookup runs until the result is enumerated.
 */
namespace DeviceService
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase;
    using CodeBase.Extensions;

    internal class ObjectRelationshipVerifier
    {
        private readonly IDeviceIdentification _plcIdentification;

        /// <summary>
        /// Null when no provider has constraints matching the PLC; Verify then yields nothing.
        /// </summary>
        private IDeviceConstraints _constraintsToPlc;

        public ObjectRelationshipVerifier(IDeviceIdentification plcIdentification)
        {
            if (plcIdentification == null)
            {
                throw new ArgumentNullException(nameof(plcIdentification));
            }

            this._plcIdentification = plcIdentification;
            // Constraints from every provider are flattened, and the first match wins, so provider
            // order decides the result when several entries match the same PLC.
            this._constraintsToPlc = AP.DeviceConstraintsProviders.SelectMany(c => c.GetDevicesConstraints()).Where(c => c.MatchPlc(this._plcIdentification)).FirstOrDefault();
        }

        public IEnumerable<IMessage> Verify(IMetaObjectStub plcDeviceStub)
        {
            if (plcDeviceStub == null)
            {
               yield break;
            }

            // Stubs that are not device objects produce no messages rather than an exception.
            if (!typeof(IDeviceObject).IsAssignableFrom(plcDeviceStub.ObjectType))
            {
                yield break;
            }

            var objectRelationship = this._constraintsToPlc?.ObjectRelationship;
            if (objectRelationship != null)
            {
                // Types are made distinct, so an excluded type present ten times produces one
                // error, attached to the PLC stub rather than to the offending objects.
                var objectTypes = AP.ObjectMgr.GetDescendants(plcDeviceStub, false)
                    .Select(s => s.ObjectType)
                    .Distinct();

                foreach (var objectType in objectTypes)
                {
                    // Only the first exclude entry for a type is used; its Name is the text shown
                    // to the user.
                    var objectExclude = objectRelationship.Filter.Excludes.Where(e => e.ObjectType == objectType).FirstOrDefault();
                    if (objectExclude != null)
                    {
                        yield return CreateUnsupporteObjectErrorMessage(plcDeviceStub, objectExclude.Name);
                    }
                }
            }
        }

        private static IMessage CreateUnsupporteObjectErrorMessage(IMetaObjectStub plcDeviceStub, string unsupportedObjectName)
        {
            string deviceName = VerifierHelper.GetDeviceName(plcDeviceStub);

            var text = string.Format(CultureInfo.InvariantCulture, Strings.ObjectRelationshipVerifier_ObjectIsNotSupportedByPlc, unsupportedObjectName, deviceName);

            var message = VerifierHelper.CreateErrorMessage(plcDeviceStub.ProjectHandle, plcDeviceStub.ObjectGuid, text);

            return message;
        }
    }
}
