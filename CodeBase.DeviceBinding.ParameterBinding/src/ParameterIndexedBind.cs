// Missing vendor code (CodeBase.DeviceBinding.ParameterBinding), written for this build from its callers; not the vendor's own file.
using System;
using CodeBase.Extensions;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// A property of an indexed binding (<see cref="IDeviceIndexed"/>) bound to an entry of the parameter list whose
    /// header is <see cref="HeaderId"/>: entry n is parameter FirstParameterId + n.
    /// </summary>
    public class ParameterIndexedBind : ParameterBindAbstract
    {
        public ParameterIndexedBind(IDeviceMatch deviceMatch, long headerId, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent, string existPropertyName, object defaultValue)
            : base(deviceMatch, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent, existPropertyName, defaultValue)
        {
            HeaderId = headerId;
        }

        public long HeaderId { get; }

        protected override long GetParameterId(IDeviceBinding deviceBinding, IConnector connector)
        {
            var indexed = deviceBinding as IDeviceIndexed;
            if (indexed == null)
            {
                throw new InvalidOperationException(deviceBinding.GetType().FullName + " is bound to a parameter list but is no IDeviceIndexed.");
            }

            return GetHeader(connector).FirstParameterId + indexed.Index;
        }

        protected override long? GetDescriptionParameterId(IConnector connector)
        {
            // The first entry of the list describes every entry.
            ParametersListHeader header = ParametersListHeader.GetParametersListHeader(connector, HeaderId);
            return header?.FirstParameterId;
        }

        /// <summary>
        /// Adds the list entry <paramref name="parameterId"/> to the device being edited, a copy of the list's first entry
        /// (its name, access rights, channel type, type and default value).
        /// </summary>
        public void AddParameter(DeviceEditorWrapper deviceEditor, long parameterId)
        {
            IConnector connector = DeviceMatch.FindConnector(deviceEditor.GetObjectToModify());
            if (connector == null)
            {
                throw new InvalidOperationException("The device being edited has no connector for the parameter list " + HeaderId + ".");
            }

            IParameterSet parameterSet = connector.HostParameterSet;
            if (parameterSet.Contains(parameterId))
            {
                return;
            }

            ParametersListHeader header = GetHeader(connector);
            IParameter template = parameterSet.Contains(header.FirstParameterId) ? parameterSet.GetParameter(header.FirstParameterId) : null;
            if (template == null)
            {
                throw new InvalidOperationException("The parameter list " + HeaderId + " has no first entry " + header.FirstParameterId + " to copy.");
            }

            IParameter added = parameterSet.AddParameter(parameterId, template.VisibleName, template.GetAccessRight(true), template.GetAccessRight(false), template.ChannelType, template.BaseType);
            if (added != null && !template.HasSubElements)
            {
                added.Value = template.DefaultValue;
            }
        }

        private ParametersListHeader GetHeader(IConnector connector)
        {
            ParametersListHeader header = ParametersListHeader.GetParametersListHeader(connector, HeaderId);
            if (header == null)
            {
                throw new InvalidOperationException("The connector " + connector.ConnectorId + " has no parameter list header " + HeaderId + ".");
            }

            return header;
        }
    }
}
