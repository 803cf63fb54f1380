/*
 * Holds everything tied to one bound property: its reflection info, optional parameter binding,
 * value access provider, optional position attribute and device verifiers. IgnoreProperty defers
 * the skip decision to the parameter binding. CreateSourcePosition turns the position attribute
 * into an ISourcePosition for a given project handle and object guid, and uses negative positions
 * when the property carries no position attribute. Only propertyInfo is checked for null, so every
 * other collaborator may be absent.
 */
using CodeBase.DeviceBinding.ParameterBinding;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.DeviceBinding.Properties
{
    internal class PropertyBinding
    {
        public PropertyBinding(PropertyInfo propertyInfo, ParameterBindAbstract parameterBind, IValueAccessProvider valueAccessProvider, PositionIdAttribute positionId, IEnumerable<IDeviceVerifier> verifiers)
        {
            Contracts.RequireArgNotNull(propertyInfo, nameof(propertyInfo));

            PropertyInfo = propertyInfo;
            ParameterBind = parameterBind;
            ValueAccessProvider = valueAccessProvider;
            PositionId = positionId;
            // The verifier sequence is copied into a list once, so later reads see a fixed set of
            // verifiers.
            Verifiers = verifiers.ToList();
            IgnorePropertyAttribute = propertyInfo.GetCustomAttribute<IgnorePropertyAttribute>();
        }

        public string PropertyName => PropertyInfo.Name;

        public PropertyInfo PropertyInfo { get; }

        public ParameterBindAbstract ParameterBind { get; }

        public IValueAccessProvider ValueAccessProvider { get; }

        public PositionIdAttribute PositionId { get; }

        public IList<IDeviceVerifier> Verifiers { get; }

        public IgnorePropertyAttribute IgnorePropertyAttribute { get; }

        public bool IgnoreProperty(IDeviceBinding deviceBinding)
        {
            // Without a parameter binding the property is never ignored; the
            // IgnorePropertyAttribute read in the constructor plays no part in this decision.
            return ParameterBind?.IgnoreParameter(deviceBinding) ?? false;
        }

        public override string ToString()
        {
            return PropertyInfo.ToString();
        }

        internal ISourcePosition CreateSourcePosition(int projectHandle, Guid objectGuid, long extraPosition = 0)
        {
            (long position, short offset) GetPositionAndOffset()
            {
                // Example: with no PositionId and extraPosition 3 the result is (-4, 0), and with
                // extraPosition 0 it is (-1, 0); with Position 10, a null Offset and extraPosition
                // 3 it is (13, 0).
                return PositionId == null
                    // create a position with a negative value because ELREVIA does no other usages
                    ? (-1 - extraPosition, (short)0)
                    : (PositionId.Position + extraPosition, PositionId.Offset ?? 0);
            }

            var (position, offset) = GetPositionAndOffset();
            return new SourcePosition(projectHandle, objectGuid, position, offset);
        }

        private class SourcePosition : ISourcePosition
        {
            public SourcePosition(int projectHandle, Guid objectGuid, long position, short positionOffset)
            {
                ProjectHandle = projectHandle;
                ObjectGuid = objectGuid;
                Position = position;
                PositionOffset = positionOffset;
                // Combination and length are always zero; only the project, object, position and
                // offset carry information.
                PositionCombination = 0;
                Length = 0;
            }

            public int ProjectHandle { get; }

            public Guid ObjectGuid { get; }

            public long Position { get; }

            public short PositionOffset { get; }

            public long PositionCombination { get; }

            public short Length { get; }
        }
    }
}
