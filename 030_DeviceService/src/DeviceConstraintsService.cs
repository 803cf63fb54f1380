/*
 * Answers whether a library, a child device or an object type is allowed under a given PLC by
 * looking up rules in device constraints gathered from every registered provider. Each lookup
 * keeps the constraints whose PLC match succeeds, takes the library, connector, device or object
 * rule from each, drops the nulls, and expects at most one rule to remain; more than one raises an
 * exception. The Verify methods return whether a rule applied and report acceptance through an out
 * parameter. For a parent given as a stub, registered relationship checkers can still veto a child
 * that the rules accepted.
 */
using CodeBase.Extensions;
using CodeObject;
using System.Collections.Generic;
using System.Linq;
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceService
{
    // ReSharper disable once InconsistentNaming
    [TypeGuid("{6939fd21-7d41-43bc-8766-685dc2b71064}")]
    public class DeviceConstraintsService : IDeviceConstraintsService
    {
        /// <summary>
        /// A PLC with a library rule allows a library unless one of the rule's excludes matches its
        /// display name. Even then it stays allowed when the display name starts, ignoring case,
        /// with one of the excepts of the first matching exclude. Excepts on any later matching
        /// exclude are not looked at.
        /// </summary>
        public bool VerifyLibraryIsAvailableToPlc(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification, string displayName)
        {
            var libRelationship = GetLibraryRelationship(plcIdentification);
            if (libRelationship == null)
            {
                // no library filter for the target plc, any library is acceptable
                return true;
            }

            // testing for excepts
            var excludes = libRelationship.Filter.Excludes.Where(e => e.MatchLibrary(displayName));
            // The excludes query is lazy, so Any and FirstOrDefault each run MatchLibrary over the
            // excludes again.
            return !excludes.Any() || (HasLibExcept(excludes.FirstOrDefault(), displayName));
        }

        public ILibraryRelationship GetLibraryRelationship(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification)
        {
            // Constraints that match the PLC but carry no library rule are dropped, so only
            // several matching library rules throw.
            var matchedRelationships = _lazyDeviceConstraints.Value.Where(
                    constraint => constraint.MatchPlc(plcIdentification)).
                    Select(constraint => new { constraint, relationship = constraint.LibraryRelationship }).
                    Where(c => c.relationship != null).
                    Select(c => c.relationship);
            try
            {
                // With no matching rule this returns null, which callers read as no library
                // restriction.
                return matchedRelationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new NotExpectedMoreThatOneException(plcIdentification);
            }
        }

        /// <summary>
        /// The return value says whether a device rule exists for this parent under this PLC. When
        /// it does, the out value says whether the rule's filter includes the child. When it does
        /// not, both are false.
        /// </summary>
        public bool VerifyParentChildRelationshipForPlc(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification, PELTELOR.ElreVia.Core.Device.IDeviceIdentification parentIdentification, PELTELOR.ElreVia.Core.Device.IDeviceIdentification childIdentification, out bool parentChildAcceptable)
        {
            var deviceRelationship = GetDeviceRelationship(plcIdentification, parentIdentification);
            if (deviceRelationship != null)
            {
                parentChildAcceptable = deviceRelationship.MatchChild(childIdentification);
                return true;
            }

            parentChildAcceptable = false;
            return false;
        }

        /// <summary>
        /// Like the device overload, but the rule is looked up by connector, and a MaxCount on the
        /// child's include also limits how many such devices the connector may already hold.
        /// </summary>
        public bool VerifyParentChildRelationshipForPlc(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification, IExplicitConnector explicitConnector, PELTELOR.ElreVia.Core.Device.IDeviceIdentification childIdentification, out bool parentChildAcceptable)
        {
            var connRelationship = GetConnectorRelationship(plcIdentification,
                    explicitConnector);
            if (connRelationship != null)
            {
                parentChildAcceptable = connRelationship.MatchChild(childIdentification);
                var include = GetInclude(connRelationship, childIdentification);
                if (include == null || !include.MaxCount.HasValue)
                {
                    // no filter for maxCount
                    return true;
                }

                // The count covers the connector's existing children that identify as the same
                // device as the child.
                var childrenCounter = GetDeviceCounter(explicitConnector, childIdentification);
                // The comparison is strict. With MaxCount 2 and two matching children already
                // under the connector, the child is rejected; with one, it is accepted if
                // MatchChild accepted it.
                parentChildAcceptable = parentChildAcceptable && childrenCounter < include.MaxCount.GetValueOrDefault() && include.MaxCount.HasValue;
                return true;
            }

            parentChildAcceptable = false;
            return false;
        }

        /// <summary>
        /// Dispatches on the kind of parent stub. A stub that is neither a connector nor a device
        /// finds no constraint and yields false for both results.
        /// </summary>
        public bool VerifyParentChildRelationshipForPlc(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification, IMetaObjectStub parentStub, PELTELOR.ElreVia.Core.Device.IDeviceIdentification childIdentification, out bool parentChildAcceptable)
        {
            parentChildAcceptable = false;
            var constraintFound = false;
            if (parentStub.IsType<IExplicitConnector>())
            {
                var explicitConnector = parentStub.To<IExplicitConnector>(false);
                constraintFound = VerifyParentChildRelationshipForPlc(plcIdentification, explicitConnector, childIdentification, out parentChildAcceptable);
            }
            else if (parentStub.IsType<IDeviceObject>())
            {
                var parentIdentification = Devicer.GetDeviceIdentification(parentStub);
                constraintFound = VerifyParentChildRelationshipForPlc(plcIdentification, parentIdentification, childIdentification, out parentChildAcceptable);
            }

            // Checkers run only after the rules have accepted the child. Their helper returns true
            // only on a rejection, so they can veto a child but never accept one the rules
            // refused.
            if (constraintFound && parentChildAcceptable)
            {
                bool acceptable;
                if (CheckParentObjectAcceptance(parentStub, childIdentification, out acceptable))
                {
                    parentChildAcceptable = acceptable;
                }
            }

            return constraintFound;
        }

        /// <summary>
        /// An exclude matches when its ObjectType is objectType itself or a type derived from it,
        /// or one implementing it, because IsAssignableFrom is called on objectType. For example,
        /// if objectType is an interface and an exclude's ObjectType is a class implementing it,
        /// the exclude applies. The return value says whether such an exclude was found.
        /// </summary>
        public bool VerifyObjectRelationshipForPlc(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification, Type objectType, out bool objectAcceptable)
        {
            var objectRelationship = GetObjectRelationship(plcIdentification);
            if (objectRelationship != null && objectRelationship.Filter.Excludes.Any(e => objectType.IsAssignableFrom(e.ObjectType)))
            {
                objectAcceptable = false;
                return true;
            }

            objectAcceptable = false;
            return false;
        }

        public IConnectorRelationship GetConnectorRelationship(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification, IExplicitConnector explicitConnector)
        {
            // As in the library lookup, constraints without a rule for this connector are
            // dropped, so several PLC constraints may coexist as long as only one covers the
            // connector.
            var matchedRelationships = _lazyDeviceConstraints.Value.Where(
                    constraint => constraint.MatchPlc(plcIdentification)).
                    Select(constraint => new { constraint, relationship = constraint.GetConnectorRelationship(explicitConnector) }).
                    Where(c => c.relationship != null).
                    Select(c => c.relationship);
            // Unlike the other lookups, a second matching rule here raises a plain Exception
            // rather than NotExpectedMoreThatOneException.
            try
            {
                return matchedRelationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new Exception("Invalid ExplicitConnector.");
            }
        }

        /// <summary>
        /// Looks up the rule for the parent device. Several PLC constraints may match as long as
        /// only one has a rule for this parent; otherwise the exception carries the parent's
        /// identification, not the PLC's.
        /// </summary>
        public IDeviceRelationship GetDeviceRelationship(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification, PELTELOR.ElreVia.Core.Device.IDeviceIdentification parentIdentification)
        {
            var matchedRelationships = _lazyDeviceConstraints.Value.Where(
                    constraint => constraint.MatchPlc(plcIdentification)).
                    Select(constraint => new { constraint, relationship = constraint.GetDeviceRelationship(parentIdentification) }).
                    Where(c => c.relationship != null).
                    Select(c => c.relationship);
            try
            {
                return matchedRelationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new NotExpectedMoreThatOneException(parentIdentification);
            }
        }

        /// <summary>
        /// At most one matching constraint may carry an object rule. Zero yields null and two or
        /// more throw.
        /// </summary>
        public IObjectRelationship GetObjectRelationship(PELTELOR.ElreVia.Core.Device.IDeviceIdentification plcIdentification)
        {
            var matchedRelationships = _lazyDeviceConstraints.Value.Where(
                    constraint => constraint.MatchPlc(plcIdentification)).
                    Select(constraint => constraint.ObjectRelationship).
                    Where(relationship => relationship != null);
            try
            {
                return matchedRelationships.SingleOrDefault();
            }
            catch (InvalidOperationException)
            {
                throw new NotExpectedMoreThatOneException(plcIdentification);
            }
        }

        /// <summary>
        /// Constraints are collected once, on first use, from all registered providers and
        /// flattened into one array. Providers added or changed afterwards are not seen by this
        /// instance.
        /// </summary>
        private readonly Lazy<IDeviceConstraints[]> _lazyDeviceConstraints = new Lazy<IDeviceConstraints[]>(
            () => AP.DeviceConstraintsProviders.SelectMany(p => p.GetDevicesConstraints()).ToArray());

        /// <summary>
        /// Returns true only when some checker rejected the child, with the out value false. A
        /// checker whose CheckParentDeviceAcceptance returns false has no say. New checkers are
        /// created on every call.
        /// </summary>
        private bool CheckParentObjectAcceptance(IMetaObjectStub parentStub, PELTELOR.ElreVia.Core.Device.IDeviceIdentification childIdentification, out bool parentChildAcceptable)
        {
            var anyChecker = false;
            foreach (var checker in AP.CreateDeviceRelationshipCheckers())
            {
                bool acceptable;
                if (checker.CheckParentDeviceAcceptance(parentStub, childIdentification, out acceptable))
                {
                    anyChecker = true;
                    if (!acceptable)
                    {
                        parentChildAcceptable = false;
                        // no need to continue, as the result is false
                        return true;
                    }
                }
            }

            if (anyChecker)
            {
                // all configured checkers result in true
                parentChildAcceptable = true;
                // no matter we return false, as this is not a constraint behavior but just a possibility to provide an acceptance check that can validate if the 
                // parent is acceptable.
                return false;
            }

            parentChildAcceptable = false;
            return false;
        }

        /// <summary>
        /// First include whose device criterion accepts the child. Includes built only from a
        /// connector criterion have a null MatchDevice and are skipped.
        /// </summary>
        private IDeviceInclude GetInclude(IConnectorRelationship connRelationship, PELTELOR.ElreVia.Core.Device.IDeviceIdentification childDevIdent)
        {
            return connRelationship.Filter.Includes.Where(i => i.MatchDevice != null && i.MatchDevice(childDevIdent)).FirstOrDefault();
        }

        private int GetDeviceCounter(IExplicitConnector explicitConnector, PELTELOR.ElreVia.Core.Device.IDeviceIdentification childDevIdent)
        {
            var counter = 0;
            foreach (var curChild in explicitConnector.ToStub().GetChildren())
            {
                if (Devicer.IsDevice(childDevIdent, curChild))
                {
                    counter++;
                }
            }

            return counter;
        }
        
        /// <summary>
        /// Case-insensitive ordinal prefix test of the library name against each except string.
        /// </summary>
        private bool HasLibExcept(ILibraryExclude libExclude, string libFullName)
        {
            return libExclude.Excepts.Any(e => libFullName.StartsWith(e, StringComparison.OrdinalIgnoreCase));
        }        
    }
}
