/*
 * Decides whether a device object meets a condition. It reads one parameter value, identified by
 * connector, parameter id and component path, and compares it with the condition's comma-separated
 * list of expected values. The condition's fields are exposed through protected properties, so a
 * subclass can reuse CompareValue with another device object. The data element helper can be
 * injected; otherwise the environment's helper is fetched on first use.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Utilities;
    using System;
    using System.Linq;

    internal class ConditionMatcher : IConditionMatcher
    {
        protected readonly ICondition _condition;
        private IDataElementHelper _dataElementHelper;

        public ConditionMatcher(ICondition condition, IDataElementHelper dataElementHelper = null)
        {
            this._condition = condition;
            this._dataElementHelper = dataElementHelper;
        }

        public virtual bool IsMatch(IDeviceObject16 devObj)
        {
            if (this._condition == null)
            {
                return false;
            }

            return this.CompareValue(devObj, this.Value?.Split(','));
        }

        protected bool CompareValue(IDeviceObject16 devObj, string[] expectedValues)
        {
            if (devObj == null)
            {
                return false;
            }

            if (expectedValues == null || !expectedValues.Any())
            {
                return false;
            }

            if (!DataElementHelper.GetValue(devObj, this.ConnectorId, this.ParameterId, this.ComponentPath, out var value))
            {
                return false;
            }

            // Each expected entry is trimmed before a case-insensitive comparison, so a Value of
            // "On, off" matches a read value of "OFF".
            return expectedValues.Any(v => v.Trim().Equals(value, StringComparison.OrdinalIgnoreCase));
        }

        protected int ConnectorId => this._condition.ConnectorId;

        protected long ParameterId => this._condition.ParameterId;

        protected string ComponentPath => this._condition.ComponentPath;

        protected string Value => this._condition.Value;

        protected IDataElementHelper DataElementHelper
        {
            get
            {
                // Filled lazily once; after this the environment helper stays cached for this
                // matcher.
                if (this._dataElementHelper == null)
                {
                    this._dataElementHelper = APEnvironment.DataElementHelper;
                }

                return this._dataElementHelper;
            }
        }
    }
}
