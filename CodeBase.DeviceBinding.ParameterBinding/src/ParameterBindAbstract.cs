// Missing vendor code (CodeBase.DeviceBinding.ParameterBinding), written for this build from its callers (013's device adapter,
// property bindings and descriptions); not the vendor's own file. Compiled into 013_CodeBase.
using CodeBase.Extensions;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// The device parameter one property of a device binding is bound to: a fixed parameter (<see cref="ParameterBind"/>)
    /// or an entry of a parameter list (<see cref="ParameterIndexedBind"/>), with an optional sub-element path.
    /// </summary>
    public abstract class ParameterBindAbstract
    {
        protected ParameterBindAbstract(IDeviceMatch deviceMatch, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent, string existPropertyName, object defaultValue)
        {
            DeviceMatch = deviceMatch;
            SubElementPath = string.IsNullOrEmpty(subElementPath) ? null : subElementPath;
            GroupId = groupId;
            IgnoreDefaultVerifier = ignoreDefaultVerifier;
            IgnoreWhenNonExistent = ignoreWhenNonExistent;
            ExistPropertyName = existPropertyName;
            DefaultValue = defaultValue;
        }

        /// <summary>The match that finds the device's connector holding the parameter.</summary>
        public IDeviceMatch DeviceMatch { get; }

        /// <summary>The sub-element of the parameter (dotted path), null for the whole parameter.</summary>
        public string SubElementPath { get; }

        public int? GroupId { get; }

        /// <summary>No default range verifier is added for the property.</summary>
        public bool IgnoreDefaultVerifier { get; }

        /// <summary>The parameter is optional: a missing one is neither read nor created.</summary>
        public bool IgnoreWhenNonExistent { get; }

        /// <summary>The boolean property of the binding that tells whether the optional parameter exists.</summary>
        public string ExistPropertyName { get; }

        /// <summary>The value an optional parameter's property takes when it is loaded.</summary>
        public object DefaultValue { get; }

        /// <summary>The parameter id on the connector for this binding (its list entry for an indexed bind).</summary>
        protected abstract long GetParameterId(IDeviceBinding deviceBinding, IConnector connector);

        /// <summary>The parameter whose data element describes the property on this connector.</summary>
        protected abstract long? GetDescriptionParameterId(IConnector connector);

        /// <summary>The reference of the bound parameter on the binding's device.</summary>
        public ParameterReference GetParameterReference(IDeviceBinding deviceBinding)
        {
            IConnector connector = DeviceMatch.FindConnector(deviceBinding.MetaObject);
            if (connector == null)
            {
                throw new System.InvalidOperationException("The device of the binding has no connector that matches " + deviceBinding.GetType().FullName + ".");
            }

            return new ParameterReference(connector.ConnectorId, GetParameterId(deviceBinding, connector), SubElementPath);
        }

        /// <summary>The data element of the bound parameter on the connector; null when there is none.</summary>
        public IDataElement GetDataElement(IConnector connector)
        {
            if (connector == null)
            {
                return null;
            }

            long? parameterId = GetDescriptionParameterId(connector);
            return parameterId.HasValue ? DeviceEditorWrapper.GetDataElement(connector, parameterId.Value, SubElementPath) : null;
        }

        /// <summary>
        /// An optional parameter whose existence property says it is absent is ignored (not verified, not shown).
        /// </summary>
        public bool IgnoreParameter(IDeviceBinding deviceBinding)
        {
            if (ExistPropertyName == null || deviceBinding == null)
            {
                return false;
            }

            object exists = deviceBinding.GetType().GetProperty(ExistPropertyName)?.GetValue(deviceBinding, null);
            return exists is bool b && !b;
        }
    }
}
